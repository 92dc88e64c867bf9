namespace Updater.Library
{
    internal class ClickOnceUninstaller
    {
        public static bool Uninstall(string productName)
        {
            return true;
        }
    }
}
