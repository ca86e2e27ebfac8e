// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class IN_GetListOfComputerProducts : IN_Base
    {
        public string Manufacturer;
    }
}
