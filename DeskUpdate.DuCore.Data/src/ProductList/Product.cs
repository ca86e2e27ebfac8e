/*
 * One entry from the parameterless GetListOfComputerProducts: Board, Board2 and Board3, a numeric
 * Id, marketing and product names, and its OperatingSystem pairs.
 */
using System.Collections.Generic;

namespace DeskUpdate.DuCore.Data.ProductList
{
    public class Product
    {
        public string Board { get; set; }
        public string Board2 { get; set; }
        public string Board3 { get; set; }
        public int Id { get; set; }
        public string MarketingName { get; set; }
        public string ProductName { get; set; }
        public List<OperatingSystem> OperatingSystems { get; set; }
    }
}
