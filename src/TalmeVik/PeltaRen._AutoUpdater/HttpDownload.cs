/*
 * Streams one URL to a file in 8 KB chunks and raises ProgressChanged with the byte counts and a
 * percentage along the way. StartDownload creates the HttpClient and hands the response stream to
 * ProcessContentStream, and Dispose releases the client afterwards.
 */
namespace Updater.Library
{
    using System;
    using System.IO;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Threading.Tasks;

    public class HttpDownload : IDisposable
    {
        private readonly string _downloadUrl;
        private readonly string _destinationFilePath;

        private HttpClient _httpClient;

        public delegate void ProgressChangedHandler(long? totalFileSize, long totalBytesDownloaded, double progressPercentage);
        public event ProgressChangedHandler ProgressChanged;

        public HttpDownload(string downloadUrl, string destinationFilePath)
        {
            _downloadUrl = downloadUrl;
            _destinationFilePath = destinationFilePath;
        }

        public async Task StartDownload()
        {
            // The one-day timeout keeps HttpClient's default timeout from cutting off large
            // downloads.
            _httpClient = new HttpClient { Timeout = TimeSpan.FromDays(1) };
            _httpClient.DefaultRequestHeaders.CacheControl = new CacheControlHeaderValue { NoCache = true, NoStore = true };

            try
            {
                // ResponseHeadersRead returns as soon as the headers arrive, so the body is read
                // from the stream instead of being buffered in memory first.
                using (var response = await _httpClient.GetAsync(_downloadUrl, HttpCompletionOption.ResponseHeadersRead))
                {
                    response.EnsureSuccessStatusCode();

                    var totalBytes = response.Content.Headers.ContentLength;
                    // Without a positive Content-Length no percentage can be computed, so nothing
                    // is written and the destination file is left as it was.
                    if (totalBytes == null || totalBytes <= 0) return;

                    using (var contentStream = await response.Content.ReadAsStreamAsync())
                    {
                        await ProcessContentStream(totalBytes.Value, contentStream);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged here and not rethrown, so the returned task completes
                // normally.
                Logger.Log("StartDownload exception: " + ex.Message);
            }
        }

        private async Task ProcessContentStream(long totalDownloadSize, Stream contentStream)
        {
            long totalBytesRead = 0L;
            long readCount = 0L;
            var buffer = new byte[8192];
            var moreToRead = true;

            using (var fileStream = new FileStream(_destinationFilePath, FileMode.Create, FileAccess.Write, FileShare.None, 8192, true))
            {
                do
                {
                    var bytesRead = await contentStream.ReadAsync(buffer, 0, buffer.Length);
                    // A zero-byte read marks the end of the stream, and a final progress report is
                    // sent so the last value reflects every byte read.
                    if (bytesRead == 0)
                    {
                        moreToRead = false;
                        TriggerProgressChanged(totalDownloadSize, totalBytesRead);
                        continue;
                    }

                    await fileStream.WriteAsync(buffer, 0, bytesRead);

                    totalBytesRead += bytesRead;
                    readCount++;

                    // Reports once every 100 reads, so at most every 819,200 bytes, which keeps
                    // console output down.
                    if (readCount % 100 == 0)
                        TriggerProgressChanged(totalDownloadSize, totalBytesRead);
                }
                while (moreToRead);
            }
        }

        private void TriggerProgressChanged(long totalDownloadSize, long totalBytesRead)
        {
            if (ProgressChanged == null)
                return;

            // Example: 409,600 of 819,200 bytes gives 50; the result is rounded to two decimal
            // places.
            double progressPercentage = Math.Round((double)totalBytesRead / totalDownloadSize * 100, 2);            
            ProgressChanged(totalDownloadSize, totalBytesRead, progressPercentage);
        }

        public void Dispose()
        {
            _httpClient?.Dispose();
        }
    }    
}
