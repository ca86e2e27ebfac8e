// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class IN_GetBiosUpdateProgressInformation : IN_Base
    {
    }
}
