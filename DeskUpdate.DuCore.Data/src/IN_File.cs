// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    // __force_export__
    public class IN_File
    {
        public string Url;

        public string LocalFilePath;
    }
}
