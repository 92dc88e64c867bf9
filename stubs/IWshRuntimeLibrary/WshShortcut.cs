// Stand-in for the Windows Script Host object model (COM, Windows only): Save writes the shortcut as plain text.
namespace IWshRuntimeLibrary
{
    using System.IO;

    internal class WshShortcut : IWshShortcut
    {
        private readonly string _pathLink;

        public WshShortcut(string pathLink)
        {
            _pathLink = pathLink;
        }

        public string Description { get; set; }

        public string WorkingDirectory { get; set; }

        public string TargetPath { get; set; }

        public string IconLocation { get; set; }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_pathLink));
            // This writes plain text; the real Save writes a binary .lnk file.
            File.WriteAllLines(_pathLink, new[] { $"TargetPath={TargetPath}", $"WorkingDirectory={WorkingDirectory}", $"IconLocation={IconLocation}", $"Description={Description}" });
        }
    }
}
