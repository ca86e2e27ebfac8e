// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class IN_GetProgressInformation : IN_Base
    {
    }
}
