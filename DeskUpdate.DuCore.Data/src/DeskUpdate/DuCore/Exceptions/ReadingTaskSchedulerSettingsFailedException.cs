/*
 * Raised by CallDuCoreExecute for an Error reply with ErrorCode 669; otherwise identical to
 * DuCoreException.
 */
using DeskUpdate.DuCore.Data;

namespace DeskUpdate.DuCore.Exceptions
{
    public class ReadingTaskSchedulerSettingsFailedException : DuCoreException
    {
        public ReadingTaskSchedulerSettingsFailedException(string callerName, OUT_Base result)
            : base(callerName, result)
        {
        }
    }
}
