/*
 * Finds the current user's uninstall registry entry whose DisplayName equals the product name,
 * runs its uninstall command and waits for it to finish.
 */
namespace Updater.Library
{
    using System.Diagnostics;
    using Microsoft.Win32;

    internal class ClickOnceUninstaller
    {
        public static bool Uninstall(string productName)
        {
            using (RegistryKey uninstallKey = Registry.CurrentUser.OpenSubKey(ConstStrings.UninstallRegistryKey))
            {
                // A missing Uninstall key gives an empty list, so the method falls through to the
                // not-found log and returns true.
                foreach (string subKeyName in uninstallKey?.GetSubKeyNames() ?? new string[0])
                {
                    using (RegistryKey subKey = uninstallKey.OpenSubKey(subKeyName))
                    {
                        if (productName != subKey.GetValue("DisplayName") as string)
                        {
                            continue;
                        }

                        string uninstallString = subKey.GetValue("UninstallString") as string ?? "";
                        // Splits at the first space only: "a.exe /x y" gives program "a.exe" and
                        // arguments "/x y". Only the first matching entry is run.
                        string[] command = uninstallString.Split(new[] { ' ' }, 2);

                        Logger.Log($"Uninstalling ClickOnce installation of {productName}: {uninstallString}");
                        return ProcessUtils.ProcessRequest(new ProcessStartInfo(command[0], command.Length > 1 ? command[1] : ""), "");
                    }
                }
            }

            Logger.Log($"No ClickOnce installation of {productName} found");
            return true;
        }
    }
}
