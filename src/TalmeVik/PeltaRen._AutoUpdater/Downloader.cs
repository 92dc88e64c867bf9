/*
 * Fetches the manifest to learn which version to install, then downloads that version's zip to a
 * temporary file and prints progress to the console. Both URLs come from ConfigManager, so
 * configuration must be loaded first.
 */
namespace Updater.Library
{
    using System;
    using System.IO;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;

    public class Downloader
    {
        const string jsonFindRegex = @"""version""\s*:\s*""([^""]+)""";
        /// <summary>
        /// One static client with no-cache headers is reused for every manifest request.
        /// </summary>
        private static readonly HttpClient _client;

        static Downloader()
        {
            _client = new HttpClient();
            _client.DefaultRequestHeaders.CacheControl = new CacheControlHeaderValue { NoCache = true };
        }

        public static async Task<string> GetVersionFromManifest()
        {
            Logger.Log("Checking manifest ...");

            try
            {
                string manifestUrl = ConfigManager.GetManifestUrl();
                if (manifestUrl == null)
                {
                    Logger.Log("GetVersionFromManifest, unable to find configuration");
                    return null;
                }

                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, manifestUrl);
                var response = await _client.SendAsync(request);
                response.EnsureSuccessStatusCode();
                // A request failure or a non-success status throws into the catch, which returns
                // null; a body with no version field returns "" instead.
                return GetVersionFromJson(await response.Content.ReadAsStringAsync());
            }
            catch (Exception ex)
            {
                Logger.Log($"Unable to retrieve needed version from manifest, exception: {ex.Message}");
                return null;
            }
        }
        private static string GetVersionFromJson(string res)
        {
            // Captures the first quoted string after a "version" key, e.g. "version": "1.2" gives
            // 1.2.
            return Regex.Match(res, jsonFindRegex).Groups[1].Value;
        }
        public static async Task<string> DownloadZip(string version)
        {
            int cursorTop;
            int cursorLeft;

            string versionUrl = ConfigManager.GetVersionUrl(version);
            if (versionUrl == null)
            {
                return null;
            }

            // GetTempFileName creates an empty file; HttpDownload overwrites it, and Unpacker
            // deletes it after extraction.
            string destinationFilePath = Path.GetTempFileName();
            using (var client = new HttpDownload(versionUrl, destinationFilePath))
            {
                client.ProgressChanged += (totalFileSize, totalBytesDownloaded, progressPercentage) =>
                {
                    cursorLeft = Console.CursorLeft;
                    cursorTop = Console.CursorTop;
                    Logger.Log(string.Format("{0}% ({1}/{2})", progressPercentage, totalBytesDownloaded, totalFileSize));
                    // Restoring the saved cursor position makes the next progress line overwrite
                    // this one instead of scrolling.
                    Console.SetCursorPosition(cursorLeft, cursorTop);
                };

                // execute download
                await client.StartDownload();
            }

            Logger.Log("---------  Download completed -----------");
            return destinationFilePath;
        }
    }
}
