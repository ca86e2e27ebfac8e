// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    /// <summary>
    /// Result of GetProductDescriptionZipDownloadProgress: the percent done, the extracted folder
    /// and the zip's file hash.
    /// </summary>
    public class OUT_GetProductDescriptionZipDownloadProgress : OUT_Base
    {
        public int PercentComplete { get; set; }
        public string ExtractedFolder { get; set; }
        public string FileHashOfZip { get; set; }
    }
}
