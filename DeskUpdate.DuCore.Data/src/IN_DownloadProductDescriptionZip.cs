// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class IN_DownloadProductDescriptionZip : IN_Base
    {
        public IN_Product Product;
    }
}
