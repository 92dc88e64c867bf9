namespace Updater.Library
{
    using System;
    using System.IO;
    using IWshRuntimeLibrary;

    internal class ShortcutManager
    {
        /// <summary>
        /// Writes the desktop shortcut on every run, replacing any earlier one. It targets the
        /// updater inside the version folder, so each launch passes through the update check. It is
        /// created before download, so on a first run its target and icon do not exist yet.
        /// </summary>
        public static void CreateShortcutToDesktop(string destinationFolder)
        {
            string shortcutFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), $"{ConfigManager.Config.ProductName}{ConstStrings.LnkExtension}");
            var updaterPath = Path.Combine(destinationFolder, $"{ConfigManager.Config.UpdaterName}{ConstStrings.ExeExtension}");
            var iconPath = Path.Combine(destinationFolder, $"{ConfigManager.Config.ProductName}{ConstStrings.ExeExtension}");

            WshShell wshShell = new WshShell(); //Create a new WshShell Interface
            IWshShortcut shortcut = (IWshShortcut)wshShell.CreateShortcut(shortcutFilePath); //Link the interface to our shortcut

            shortcut.Description = "TalmeVik Installer"; // Set the description of our shortcut
            shortcut.WorkingDirectory = destinationFolder;
            shortcut.TargetPath = updaterPath; // Point the TargetPath to the updater executable
            shortcut.IconLocation = iconPath;
            shortcut.Save(); // Save the shortcut
        }
    }
}
