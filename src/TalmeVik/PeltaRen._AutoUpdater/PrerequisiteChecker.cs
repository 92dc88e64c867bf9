/*
 * Runs the install_prerequisites.ps1 script from a version folder, if the script is there, through
 * elevated PowerShell, and reports whether it exited with code 0.
 */
namespace Updater.Library
{
    using System.Diagnostics;
    using System.IO;

    public class PrerequisiteChecker
    {
        public static bool Check(string destinationFolder)
        {
            if (ConfigManager.Config == null || string.IsNullOrEmpty(ConfigManager.Config.ProductName))
            {
                return false;
            }

            var prerequisitesPath = Path.Combine(destinationFolder, ConstStrings.PrerequisitesScriptFile);
            if (!File.Exists(prerequisitesPath))
            {
                Logger.Log("no prerequisite file found, file " + prerequisitesPath);
                return false;
            }

            // The runas verb only takes effect with shell execution, which is why useShellExecute
            // is true; the script's output is therefore not captured.
            return ProcessUtils.ProcessRequest(new ProcessStartInfo("powershell.exe", " -ExecutionPolicy Bypass -File \"" + prerequisitesPath + "\"") { Verb = "runas" }, "", useShellExecute: true);
        }
    }
}
