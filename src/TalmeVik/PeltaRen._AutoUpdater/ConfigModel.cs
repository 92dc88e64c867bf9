/*
 * Plain settings container that ConfigManager fills from the embedded JSON; InstallationPath may
 * be empty.
 */
namespace Updater.Library
{
    public class ConfigModel
    {
        public string DownloadBaseUrl { get; set; }

        public string ProductName { get; set; }

        public string InstallationPath { get; set; }

        public string UpdaterName { get; set; }
    }
}
