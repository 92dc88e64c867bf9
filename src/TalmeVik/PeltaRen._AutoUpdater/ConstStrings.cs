/*
 * Fixed file extensions, the prerequisites script name, the JSON keys that ConfigManager looks up,
 * and the per-user registry path scanned for ClickOnce installs.
 */
namespace Updater.Library
{
    internal class ConstStrings
    {
        public const string ExeExtension = ".exe";
        public const string LnkExtension = ".lnk";
        public const string PrerequisitesScriptFile = "install_prerequisites.ps1";
        public const string ConfigJsonDownloadBaseUrl = "DownloadBaseUrl";
        public const string ConfigJsonInstallationPath = "InstallationPath";
        public const string ConfigJsonProductName = "ProductName";
        public const string ConfigJsonUpdaterName = "UpdaterName";
        public const string UninstallRegistryKey = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";
    }
}
