/*
 * One OS name and architecture pair listed under a Product.
 */
namespace DeskUpdate.DuCore.Data.ProductList
{
    public class OperatingSystem
    {
        public string OS { get; set; }
        public string Architecture { get; set; }
    }
}
