// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    /// <summary>
    /// Contains informations about packages.
    /// e.g. SWPatch 1942 would return...
    /// PackageId = 1942
    /// Category = BIOS
    /// DisplayName = 0x3a50c (hp-PD1-1.12-zjh)
    /// Version = 1.12 Rev. A
    /// ParentPackageId = 1942
    /// </summary>
    public class OUT_Package
    {
        public int S3Id;
        // __force_export__
        /// <summary>
        /// Path to file in /DeskUpdate/data/_index
        /// </summary>
        public string PackageDescriptionFile;
        public string Category;
        public string DisplayName;
        public string Version;
        public string PackageLocation;
        /// <summary>
        /// Path to file in /DeskUpdate/data/_index
        /// </summary>
        public string ParentPackageDescriptionFile;
        public int? SWPId;
        public long PackageCompressedSize;
        public string PackageCompressedSha1;
        public bool RebootAfter;
        public OUT_Package_Status Status;
    }
}
