/*
 * Turns a byte count into a short readable size with at most one decimal place.
 */
namespace DeskUpdate.UI.Helper
{
    public static class FileSystem
    {
        private static readonly string[] Units = { "B", "KB", "MB", "GB", "TB" };

        /// <summary>
        /// A size for people, e.g. 1.5 MB.
        /// </summary>
        public static string GetFormattedFileSize(long bytes)
        {
            double size = bytes;
            int unit = 0;
            // Divides by 1024 until the size drops below 1024 or reaches TB; e.g. 1536 gives 1.5
            // and "1.5 KB", while a negative count stays in B.
            while (size >= 1024 && unit < Units.Length - 1)
            {
                size /= 1024;
                unit++;
            }
            return string.Format("{0:0.#} {1}", size, Units[unit]);
        }
    }
}
