// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class OUT_CheckForBiosUpdateRebootCondition : OUT_Base
    {
        public OUT_PostFlashRebootType PostFlashRebootType;
    }
}
