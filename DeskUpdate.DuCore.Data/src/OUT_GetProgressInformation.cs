// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    /// <summary>
    /// Result of GetProgressInformation: total, downloaded and installed package counts, plus the
    /// package names and download file path currently being handled.
    /// </summary>
    public class OUT_GetProgressInformation : OUT_Base
    {
        public int PackagesTotal;
        public int PackagesDownloaded;
        public int PackagesInstalled;
        public string CurrentInstallPackage;
        public string CurrentDownloadPackage;
        public string CurrentDownloadFilePath;
    }
}
