// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class IN_CheckForBiosUpdateRebootCondition : IN_Base
    {
    }
}
