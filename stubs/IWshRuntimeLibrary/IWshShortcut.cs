// Stand-in for the Windows Script Host object model (COM, Windows only): a shortcut's settings.
namespace IWshRuntimeLibrary
{
    /// <summary>
    /// This declares fewer members than the real interface.
    /// </summary>
    public interface IWshShortcut
    {
        string Description { get; set; }

        string WorkingDirectory { get; set; }

        string TargetPath { get; set; }

        string IconLocation { get; set; }

        void Save();
    }
}
