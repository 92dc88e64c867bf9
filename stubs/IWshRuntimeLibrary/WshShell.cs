// Stand-in for the Windows Script Host object model (COM, Windows only): the shell object that makes shortcuts.
namespace IWshRuntimeLibrary
{
    public class WshShell
    {
        /// <summary>
        /// The real shell rejects paths that do not end in .lnk or .url.
        /// </summary>
        public object CreateShortcut(string pathLink)
        {
            return new WshShortcut(pathLink);
        }
    }
}
