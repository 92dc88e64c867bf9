namespace Updater.Library
{
    using System.Diagnostics;
    using System.IO;

    public class Launcher
    {
        public static bool ExecuteProcess(string destinationFolder)
        {           
            if (ConfigManager.Config == null || string.IsNullOrEmpty(ConfigManager.Config.ProductName))
            {
                return false;
            }

            if (!VersionAlreadyExist(destinationFolder))
            {
                return false;
            }

            var updaterPath = Path.Combine(destinationFolder, $"{ConfigManager.Config.ProductName}{ConstStrings.ExeExtension}");
            if (!File.Exists(updaterPath))
            {
                Logger.Log($"Execute process failed, file {updaterPath} does not exist");                
                return false;
            }

            Process.Start(updaterPath);
            return true;
        }
        internal static bool VersionAlreadyExist(string destinationFolder)
        {
            if (!Directory.Exists(destinationFolder))
            {
                return false;
            }

            var updaterPath = Path.Combine(destinationFolder, $"{ConfigManager.Config.ProductName}{ConstStrings.ExeExtension}");
            if (!File.Exists(updaterPath))
            {
                Logger.Log($"file {updaterPath} does not exist");
                return false;
            }

            return true;
        }
    }
}
