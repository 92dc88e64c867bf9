namespace Updater
{
    using Updater.Library;

    internal class Program
    {
        /// <summary>
        /// Wait keeps Main alive until Update finishes; the boolean result does not set the exit
        /// code.
        /// </summary>
        private static void Main(string[] args)
        {
            // at the moment just wait to exit
            AutoUpdaterMain.Update(typeof(Program), "Updater.Config.json").Wait();
        }
    }
}
