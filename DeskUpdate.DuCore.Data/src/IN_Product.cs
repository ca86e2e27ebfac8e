// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class IN_Product
    {
        /// <summary>
        ///     In case of duWeb: E.g. Desk_Pro_C_TW6253C64
        /// </summary>
        public string Board;
        /// <summary>
        ///     In case of duWeb: E.g. Windows 10
        /// </summary>
        public string OS;
        /// <summary>
        ///     In case of duWeb: E.g. 64Bit
        /// </summary>
        public string Architecture;
        /// <summary>
        ///     In case of duWeb: E.g. HP ProOne 400 G4 21.5-in Non-Touch All-in-One PC
        /// </summary>
        public string MarketingName;
        /// <summary>
        ///     In case of duWeb: E.g. 57:60:92:c4:b5:5a:1a:a4:a4:63:d5:7e:af:05:c9:a4 (for OutFile.txt)
        /// </summary>
        public string LocalFileHash;
    }
}
