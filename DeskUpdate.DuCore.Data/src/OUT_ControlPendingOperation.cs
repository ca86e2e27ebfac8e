// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class OUT_ControlPendingOperation : OUT_Base
    {
    }
}
