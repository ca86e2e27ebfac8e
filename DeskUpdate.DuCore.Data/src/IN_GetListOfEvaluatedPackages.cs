// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class IN_GetListOfEvaluatedPackages : IN_Base
    {
        public bool IncludeBiosUpdates;
        public IN_Product Product;
    }
}
