// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class OUT_Module
    {
        // __force_export__
        public INOUT_Module Module;
        public string WebVersion;
        public string CurrentVersion;
        public bool UpdateRequired;
        /// <summary>
        ///     DownloadURL will be null when WebVersion is not available
        /// </summary>
        public string DownloadUrl;
        /// <summary>
        ///     DownloadSize will be null when WebVersion is not available
        /// </summary>
        public long DownloadSize;
    }
}
