/*
 * Response of GetCurrentProductID, wrapping a single OUT_Product.
 */
namespace DeskUpdate.DuCore.Data
{
    public class OUT_GetCurrentProductID : OUT_Base
    {
        // __force_export__
        public OUT_Product Product;
    }
}
