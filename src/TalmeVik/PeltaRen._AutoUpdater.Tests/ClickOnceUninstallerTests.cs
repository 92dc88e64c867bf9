/*
 * Tests ClickOnceUninstaller.Uninstall against a temporary per-user uninstall entry. The entry's
 * command touches a unique temp file, so the file's existence shows whether the command ran. The
 * constructor creates the entry, and Dispose removes both the entry and the file.
 */
namespace Updater.Tests
{
    using System;
    using System.IO;
    using Microsoft.Win32;
    using Updater.Library;
    using Xunit;

    public class ClickOnceUninstallerTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID subkey keeps each test's entry separate.
        /// </summary>
        private readonly string _entry = $@"{ConstStrings.UninstallRegistryKey}\{Guid.NewGuid()}";
        private readonly string _trace = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public ClickOnceUninstallerTests()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(_entry))
            {
                key.SetValue("DisplayName", "PeltaRen.ClickOnceTest");
                key.SetValue("UninstallString", $"touch {_trace}");
            }
        }

        [Fact]
        public void InstalledProductIsUninstalled()
        {
            Assert.True(ClickOnceUninstaller.Uninstall("PeltaRen.ClickOnceTest"));
            Assert.True(File.Exists(_trace));
        }

        [Fact]
        public void UnknownProductRunsNothing()
        {
            // A name with no matching entry still counts as success.
            Assert.True(ClickOnceUninstaller.Uninstall("PeltaRen.NotInstalled"));
            Assert.False(File.Exists(_trace));
        }

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(_entry);
            File.Delete(_trace);
        }
    }
}
