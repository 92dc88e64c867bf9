/*
 * Starts a process, waits for it and reports success as exit code 0, logging its output lines when
 * they are redirected. GetExactPathName rewrites a working folder with the casing stored on disk
 * before it is used.
 */
namespace Updater.Library
{
    using System;
    using System.Diagnostics;
    using System.IO;

    internal class ProcessUtils
    {
        public static bool ProcessRequest(ProcessStartInfo info, string workspaceFolder, string workingFolder = "", bool createWindow = false, bool useShellExecute = false)
        {
            Process completedProcess = null;
            try
            {
                // Redirection requires UseShellExecute to be false and no window, so output is
                // captured only in that mode.
                if (!createWindow && !useShellExecute)
                {
                    info.RedirectStandardOutput = true;
                    info.RedirectStandardError = true;
                }

                info.UseShellExecute = useShellExecute;
                info.CreateNoWindow = !createWindow;
                if (!string.IsNullOrEmpty(workingFolder))
                {
                    info.WorkingDirectory = GetExactPathName(workingFolder);
                }

                using (completedProcess = Process.Start(info))
                {
                    if (!createWindow && !useShellExecute)
                    {
                        completedProcess.BeginErrorReadLine();
                        completedProcess.BeginOutputReadLine();
                        completedProcess.OutputDataReceived += (object sender, DataReceivedEventArgs e) => { Logger.Log(e.Data); };
                        completedProcess.ErrorDataReceived += (object sender, DataReceivedEventArgs e) => { Logger.Log(e.Data); };
                    }

                    // Blocks the calling thread until the process exits, with no timeout.
                    completedProcess.WaitForExit();
                    // Any non-zero exit code, or an exception while starting the process, gives
                    // false.
                    return completedProcess.ExitCode == 0;
                }
            }
            catch (Exception ex)
            {
                Logger.Log($"exception during process execution {ex.Message}");
                return false;
            }
            finally
            {
                if (completedProcess != null && !createWindow)
                {
                    completedProcess.OutputDataReceived -= (object sender, DataReceivedEventArgs e) => { Logger.Log(e.Data); };
                    completedProcess.ErrorDataReceived -= (object sender, DataReceivedEventArgs e) => { Logger.Log(e.Data); };
                }
            }
        }
        private static string GetExactPathName(string pathName)
        {
            try
            {
                // A path that does not exist is returned unchanged.
                if (!File.Exists(pathName) && !Directory.Exists(pathName))
                {
                    return pathName;
                }

                var directoryInfo = new DirectoryInfo(pathName);

                if (directoryInfo.Parent != null)
                {
                    // Recurses up to the root and replaces each component with its on-disk name,
                    // e.g. c:\data\logs becomes C:\Data\Logs when the folders are stored with that
                    // casing.
                    return Path.Combine(GetExactPathName(directoryInfo.Parent.FullName), directoryInfo.Parent.GetFileSystemInfos(directoryInfo.Name)[0].Name);
                }
                else
                {
                    // At the root the name is the drive, upper-cased, e.g. c:\ becomes C:\.
                    return directoryInfo.Name.ToUpper();
                }
            }
            catch
            {
                // Any failure, such as denied access, falls back to the input path.
                return pathName;
            }
        }
    }
}
