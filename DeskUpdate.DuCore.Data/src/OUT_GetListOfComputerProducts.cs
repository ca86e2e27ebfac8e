using System.Collections.Generic;


// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class OUT_GetListOfComputerProducts : OUT_Base
    {
        // __force_export__
        public List<OUT_Product> Products;
    }
}
