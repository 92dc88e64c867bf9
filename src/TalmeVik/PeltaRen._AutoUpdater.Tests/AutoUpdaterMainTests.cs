/*
 * Tests the updater's full update flow against a small HTTP server that the class runs on
 * localhost:8081. Each test registers a manifest and a zip through Serve, then calls
 * AutoUpdaterMain.Update with a settings resource name. It then checks the installed files, the
 * desktop shortcut, the list of requested files, or a false result. xUnit builds a new instance
 * for each test, so the constructor clears the installation folder and starts the listener each
 * time, and Dispose closes it, which also ends Listen.
 */
namespace Updater.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Net;
    using System.Text;
    using System.Threading.Tasks;
    using Updater.Library;
    using Xunit;

    public class AutoUpdaterMainTests : IDisposable
    {
        // the InstallationPath of Config.json
        private const string InstallationPath = "/tmp/PeltaRen._AutoUpdater.Tests";
        /// <summary>
        /// Executable in the test output folder; it is packed into every served zip as PeltaRen.exe
        /// and copied into the pre-installed version folder.
        /// </summary>
        private static readonly string StandInApp = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PeltaRen.exe");

        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// Maps a URL path without its leading slash to the response body.
        /// </summary>
        private readonly Dictionary<string, byte[]> _served = new Dictionary<string, byte[]>();
        /// <summary>
        /// Records every requested name in arrival order, so a test can prove that a download never
        /// happened.
        /// </summary>
        private readonly List<string> _requested = new List<string>();

        public AutoUpdaterMainTests()
        {
            // Left-over version folders from an earlier run would change whether Update downloads
            // anything.
            if (Directory.Exists(InstallationPath))
            {
                Directory.Delete(InstallationPath, true);
            }

            _listener.Prefixes.Add("http://localhost:8081/");
            _listener.Start();
            // Not awaited: the loop keeps serving in the background until Dispose closes the
            // listener.
            Task.Run(Listen);
        }

        [Fact]
        public async Task NewVersionIsDownloadedUnzippedPreparedAndLaunched()
        {
            // The script writes "ran" and its arguments to prerequisites.log beside itself; run
            // with no arguments it writes "ran ", which Trim turns into the expected "ran".
            Serve("2.0", Zip("Set-Content -Path (Join-Path $PSScriptRoot 'prerequisites.log') -Value \"ran $args\""));

            Assert.True(await AutoUpdaterMain.Update(GetType(), "Updater.Tests.Config.json"));

            string folder = Path.Combine(InstallationPath, "PeltaRen", "PeltaRen_v2.0");
            Assert.True(File.Exists(Path.Combine(folder, "PeltaRen.exe")));
            Assert.Equal("ran", File.ReadAllText(Path.Combine(folder, "prerequisites.log")).Trim());
            string shortcut = File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "PeltaRen.lnk"));
            // The stub shortcut is plain text, and its target must be the updater in the new
            // folder, not PeltaRen.exe.
            Assert.Contains($"TargetPath={Path.Combine(folder, "PeltaRen._AutoUpdater.exe")}", shortcut);
        }

        [Fact]
        public async Task InstalledVersionIsLaunchedWithoutDownload()
        {
            // The served version matches the folder created below.
            Serve("1.0", Zip(""));
            string folder = Path.Combine(InstallationPath, "PeltaRen", "PeltaRen_v1.0");
            Directory.CreateDirectory(folder);
            File.Copy(StandInApp, Path.Combine(folder, "PeltaRen.exe"));

            Assert.True(await AutoUpdaterMain.Update(GetType(), "Updater.Tests.Config.json"));

            Assert.DoesNotContain("PeltaRen_v1.0.zip", _requested);
        }

        [Theory]
        [InlineData("Updater.Tests.ConfigWithoutUpdaterName.json", true, true)]
        [InlineData("Updater.Tests.Config.json", false, true)]
        [InlineData("Updater.Tests.Config.json", true, false)]
        public async Task FailedStepEndsUpdate(string settings, bool manifestServed, bool validZip)
        {
            // Each theory case breaks one step: settings without an updater name, a manifest
            // answered with 404, or a zip body that is not an archive.
            Serve("3.0", validZip ? Zip("") : Encoding.UTF8.GetBytes("not a zip"));
            if (!manifestServed)
            {
                _served.Remove("manifest.json");
            }

            Assert.False(await AutoUpdaterMain.Update(GetType(), settings));
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve(string version, byte[] zip)
        {
            // For version "2.0" this serves { "version": "2.0" } and the key PeltaRen_v2.0.zip.
            _served["manifest.json"] = Encoding.UTF8.GetBytes($"{{ \"version\": \"{version}\" }}");
            _served[$"PeltaRen_v{version}.zip"] = zip;
        }

        private async Task Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // GetContextAsync throws once Dispose closes the listener, which ends the
                    // loop.
                    return;
                }

                // "/manifest.json" becomes "manifest.json".
                string name = context.Request.Url.AbsolutePath.Substring(1);
                _requested.Add(name);
                if (_served.TryGetValue(name, out byte[] content))
                {
                    context.Response.ContentLength64 = content.Length;
                    context.Response.OutputStream.Write(content, 0, content.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }

                // Sends the response, including a 404 with an empty body.
                context.Response.Close();
            }
        }

        private static byte[] Zip(string prerequisitesScript)
        {
            using (var zip = new MemoryStream())
            {
                using (var archive = new ZipArchive(zip, ZipArchiveMode.Create))
                {
                    archive.CreateEntryFromFile(StandInApp, "PeltaRen.exe");
                    using (var writer = new StreamWriter(archive.CreateEntry("install_prerequisites.ps1").Open()))
                    {
                        writer.Write(prerequisitesScript);
                    }
                }

                // Read only after the archive is disposed, because Create mode writes the central
                // directory on dispose.
                return zip.ToArray();
            }
        }
    }
}
