/*
 * Extracts a downloaded zip into the version folder and then deletes the zip. If the file is
 * missing or extraction fails, it returns false and the zip stays in place.
 */
namespace Updater.Library
{
    using System;
    using System.IO;
    using System.IO.Compression;

    public class Unpacker
    {
        public static bool Unzip(string file, string destinationFolder)
        {
            // check for valid file
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                Logger.Log("Unzip: null or not existing file: " + file);
                return false;
            }

            // check for destination folder
            if (destinationFolder == null)
            {
                Logger.Log("Unzip: empty destination folder");
                return false;
            }

            try
            {
                // ExtractToDirectory creates the folder if needed and throws if a file it would
                // write already exists.
                ZipFile.ExtractToDirectory(file, destinationFolder);
            }
            catch (Exception ex)
            {
                Logger.Log($"exception unzipping file {file}: {ex.Message}");
                return false;
            }

            // remove zip after using it
            try
            {
                // A failure to delete the temporary zip is ignored, because extraction has already
                // succeeded.
                File.Delete(file);
            }
            catch (Exception)
            {
            }

            return true;
        }
    }
}
