/*
 * Runs the whole update: reads the embedded JSON configuration, gets the version named in the
 * remote manifest, then either launches that version if it is already on disk or downloads and
 * extracts its zip, removes a matching ClickOnce install, runs the prerequisites script and
 * launches it. ConfigManager.Config is set by the first step and read by every later helper, so
 * configuration must load first.
 */
namespace Updater.Library
{
    using System;
    using System.Threading.Tasks;

    internal class AutoUpdaterMain
    {
        public static async Task<bool> Update(Type type, string resourceName)
        {
            // Load configuration file
            if (!(await ConfigManager.LoadConfiguration(type.Assembly, resourceName)))
            {
                return false;
            }

            // Download manifest
            string version = await Downloader.GetVersionFromManifest();
            // GetVersionFromManifest returns an empty string rather than null when the manifest
            // has no version field; GetDestinationFolder then returns null for it, and the update
            // stops at the next check.
            if (version == null)
            {
                return false;
            }

            // build destination folder
            string destinationFolder = ConfigManager.GetDestinationFolder(version);
            if (destinationFolder == null)
            {
                return false;
            }

            // Create application shortcut on desktop
            ShortcutManager.CreateShortcutToDesktop(destinationFolder);

            // If there is already a downloaded version, just launch it
            if (Launcher.VersionAlreadyExist(destinationFolder))
            {
                Logger.Log($"Found existing installation with version {version}, launching...");
                return Launcher.ExecuteProcess(destinationFolder);
            }

            // Download latest zip
            string downloadedZip = await Downloader.DownloadZip(version);
            if (downloadedZip == null)
            {
                Logger.Log("Download failed, Press any key to close");
                Console.ReadLine();
                return false;
            }

            // Unzip downloaded file
            if (!Unpacker.Unzip(downloadedZip, destinationFolder))
            {
                Logger.Log("Unzip failed, Press any key to close");
                Console.ReadLine();
                return false;
            }

            // The results of the uninstall and prerequisite steps are not checked, so a failure in
            // either still lets the new version launch.
            ClickOnceUninstaller.Uninstall(ConfigManager.Config.ProductName);

            PrerequisiteChecker.Check(destinationFolder);

            // Launch new downloaded version
            return Launcher.ExecuteProcess(destinationFolder);
        }
    }
}
