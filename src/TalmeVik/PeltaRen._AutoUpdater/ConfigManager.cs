/*
 * Holds the configuration loaded from an embedded JSON resource in a static property and builds
 * the manifest URL, the versioned zip URL and the install folder from it. LoadConfiguration reads
 * the resource, GetConfigFromJson pulls each field out with a regex rather than a JSON parser, and
 * the URL and folder helpers return null until Config is set.
 */
namespace Updater.Library
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;

    internal class ConfigManager
    {
        /// <summary>
        /// Every helper in the updater reads this; it stays null until LoadConfiguration runs, and
        /// is null after it if a required field is missing.
        /// </summary>
        public static ConfigModel Config { get; set; }

        public static string GetManifestUrl()
        {
            // return config url followed by manifest.json
            if (Config == null || string.IsNullOrEmpty(Config.DownloadBaseUrl))
            {
                Logger.Log("GetManifestUrl, unable to find configuration");
                return null;
            }

            // DownloadBaseUrl is used as a plain prefix, so it must end with a slash. The current
            // time as a query value makes each request URL differ, so a cached earlier manifest is
            // not reused.
            return $"{Config.DownloadBaseUrl}manifest.json?date={DateTime.Now}";
        }
        public static string GetVersionUrl(string version)
        {
            // return Config URL + product name + _v + version
            if (Config == null || string.IsNullOrEmpty(Config.DownloadBaseUrl))
            {
                Logger.Log("GetVersionUrl, unable to find configuration");
                return null;
            }

            return $"{Config.DownloadBaseUrl}{Config.ProductName}_v{version}.zip";
        }
        public static string GetDestinationFolder(string version)
        {
            if (string.IsNullOrEmpty(version) || Config == null)
            {
                Logger.Log("GetDestinationFolder: Config not found");
                return null;
            }

            // Example: with no InstallationPath, ProductName "App" and version "1.2", the result
            // is CommonApplicationData\App\App_v1.2, so each version gets its own folder.
            return Path.Combine(Path.Combine(!string.IsNullOrEmpty(Config.InstallationPath) ? Config.InstallationPath : Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Config.ProductName), $"{Config.ProductName}_v{version}");
        }
        public static async Task<bool> LoadConfiguration(Assembly assembly, string resourceName)
        {
            Logger.Log("Loading configuration...");
            // load configuration
            try
            {
                string jsonContent;
                // A missing resource yields a null stream, the StreamReader constructor throws,
                // and the catch returns false.
                using (var stream = assembly.GetManifestResourceStream(resourceName))
                using (var reader = new StreamReader(stream))
                {
                    jsonContent = await reader.ReadToEndAsync();
                }

                // Returns true even when this sets Config to null; GetManifestUrl then returns
                // null and Update stops at the version step.
                Config = GetConfigFromJson(jsonContent);
            }
            catch (Exception ex)
            {
                Logger.Log($"LoadConfiguration exception {ex.Message}");
                return false;
            }

            return true;
        }
        private static ConfigModel GetConfigFromJson(string res)
        {
            if (string.IsNullOrEmpty(res))
            {
                return null;
            }

            string downloadBaseUrl = GetSingleJsonValue(res, ConstStrings.ConfigJsonDownloadBaseUrl);
            string installationPath = GetSingleJsonValue(res, ConstStrings.ConfigJsonInstallationPath);
            string productName = GetSingleJsonValue(res, ConstStrings.ConfigJsonProductName);
            string updaterName = GetSingleJsonValue(res, ConstStrings.ConfigJsonUpdaterName);

            if (string.IsNullOrEmpty(downloadBaseUrl) || string.IsNullOrEmpty(productName) || string.IsNullOrEmpty(updaterName))
            {
                Logger.Log("Unable to load configuration");
                return null;
            }

            return new ConfigModel()
            {
                DownloadBaseUrl = downloadBaseUrl,
                InstallationPath = installationPath,
                ProductName = productName,
                UpdaterName = updaterName
            };
        }
        private static string GetSingleJsonValue(string json, string variable)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }

            // Matches a quoted key followed by a non-empty quoted string, e.g. "ProductName":
            // "App" captures App. When nothing matches, group 1 is empty and "" is returned, which
            // the caller treats as missing.
            var findPattern = $"\"{variable}\"\\s*:\\s*\"([^\"]+)\"";
            return Regex.Match(json, findPattern).Groups[1].Value;
        }
    }
}
