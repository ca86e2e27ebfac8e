// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class OUT_Product
    {
        // __force_export__
        /// <summary>
        ///     Product/Board name; unique identifier
        /// </summary>
        public string Board;
        /// <summary>
        ///     OS name;
        /// </summary>
        public string OS;
        /// <summary>
        ///     OS architecture
        /// </summary>
        public string Architecture;
        /// <summary>
        ///     MarketingName of the Product;
        /// </summary>
        public string MarketingName;
        /// <summary>
        ///     Computer and notebook manufacturer
        /// </summary>
        public string Manufacturer;
        /// <summary>
        ///     The name displayed to the user;
        ///     Some tips about DisplayName:
        ///     - in most cases DisplayName is MarketingName
        ///     - but in some cases there are some Boards referencing to the same productname
        ///     - in that case some property has to differ these products
        /// </summary>
        public string DisplayName;
    }
}
