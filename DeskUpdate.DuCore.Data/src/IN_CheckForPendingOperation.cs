// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class IN_CheckForPendingOperation : IN_Base
    {
    }
}
