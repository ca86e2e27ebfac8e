/*
 * Request sent by SetCurrentAutoUpdateCheckSettings: an enable flag and a nullable check interval.
 */
namespace DeskUpdate.DuCore.Data.AutoUpdateCheckSettings
{
    public class IN_CurrentAutoUpdateCheckSettings : IN_Base
    {
        public bool AutoUpdateCheckEnable { get; set; }
        public AutoUpdateCheckInterval? AutoUpdateCheckInterval { get; set; }
    }
}
