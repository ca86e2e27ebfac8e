/*
 * Creates a uniquely named folder under the system temp path and deletes it with all its contents
 * on Dispose, so a using block cleans it up.
 */
using System;
using System.IO;

namespace DuMethods
{
    public class ScratchDir : IDisposable
    {
        public string FolderName { get; }

        public ScratchDir(string folderName)
        {
            FolderName = folderName;
        }

        public void Dispose()
        {
            // A folder that no longer exists is skipped without logging.
            if (!Directory.Exists(FolderName))
            {
                return;
            }

            try
            {
                Globals.Logger?.Information($"Trying to delete scratch folder {FolderName}");
                Directory.Delete(FolderName, true);

                Globals.Logger?.Information($"Successfully deleted scratch folder {FolderName}");
            }
            catch (Exception e)
            {
                // Deletion errors are logged and swallowed, so a failed delete does not raise from
                // Dispose.
                Globals.Logger?.Error($"Failed to delete scratch folder {FolderName}: {e.Message}");
            }
        }

        static public ScratchDir Create()
        {
            // A new GUID per call gives each scratch folder its own name under the temp path.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(path);
            return new ScratchDir(path);
        }
    }
}
