/*
 * Checks whether a version folder holds the product executable and starts it. Both methods build
 * the executable path as ProductName plus .exe inside the folder, e.g. App_v1.2\App.exe.
 */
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

            var executablePath = Path.Combine(destinationFolder, $"{ConfigManager.Config.ProductName}{ConstStrings.ExeExtension}");
            if (!File.Exists(executablePath))
            {
                Logger.Log($"Execute process failed, file {executablePath} does not exist");                
                return false;
            }

            // Starts the process without waiting, so true means it was launched, not that it ran
            // successfully.
            Process.Start(executablePath);
            return true;
        }
        internal static bool VersionAlreadyExist(string destinationFolder)
        {
            if (!Directory.Exists(destinationFolder))
            {
                return false;
            }

            // Reads Config without a null check, so LoadConfiguration must have succeeded before
            // this is called.
            var executablePath = Path.Combine(destinationFolder, $"{ConfigManager.Config.ProductName}{ConstStrings.ExeExtension}");
            if (!File.Exists(executablePath))
            {
                Logger.Log($"file {executablePath} does not exist");
                return false;
            }

            return true;
        }
    }
}
