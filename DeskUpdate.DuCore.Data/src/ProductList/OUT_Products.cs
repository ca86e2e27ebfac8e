/*
 * Response of the parameterless GetListOfComputerProducts: a list of Product entries.
 */
using System.Collections.Generic;

namespace DeskUpdate.DuCore.Data.ProductList
{
    public class OUT_Products : OUT_Base
    {
        // __force_export__
        public List<Product> Products { get; set; }
    }
}
