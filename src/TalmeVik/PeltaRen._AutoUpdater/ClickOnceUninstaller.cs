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
                foreach (string subKeyName in uninstallKey?.GetSubKeyNames() ?? new string[0])
                {
                    using (RegistryKey subKey = uninstallKey.OpenSubKey(subKeyName))
                    {
                        if (productName != subKey.GetValue("DisplayName") as string)
                        {
                            continue;
                        }

                        string uninstallString = subKey.GetValue("UninstallString") as string ?? "";
                        int separator = uninstallString.IndexOf(' ');
                        string program = separator < 0 ? uninstallString : uninstallString.Substring(0, separator);
                        string arguments = separator < 0 ? "" : uninstallString.Substring(separator + 1);

                        Logger.Log($"Uninstalling ClickOnce installation of {productName}: {uninstallString}");
                        return ProcessUtils.ProcessRequest(new ProcessStartInfo(program, arguments), "");
                    }
                }
            }

            Logger.Log($"No ClickOnce installation of {productName} found");
            return true;
        }
    }
}
