// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class IN_GetCurrentProductID : IN_Base
    {
    }
}
