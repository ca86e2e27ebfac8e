/*
 * Response of GetCurrentAutoUpdateCheckSettings; its enable flag is named
 * IsAutoUpdateCheckEnabled, unlike the request's.
 */
namespace DeskUpdate.DuCore.Data.AutoUpdateCheckSettings
{
    public class OUT_CurrentAutoUpdateCheckSettings : OUT_Base
    {
        public bool IsAutoUpdateCheckEnabled { get; set; }
        public AutoUpdateCheckInterval? AutoUpdateCheckInterval { get; set; }
    }
}
