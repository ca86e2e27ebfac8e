// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class IN_ControlPendingOperation : IN_Base
    {
        public IN_ControlCommand ControlCommand;
    }
}
