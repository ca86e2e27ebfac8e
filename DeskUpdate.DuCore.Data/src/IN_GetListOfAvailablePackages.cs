// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class IN_GetListOfAvailablePackages : IN_Base
    {
        public IN_Product Product;
    }
}
