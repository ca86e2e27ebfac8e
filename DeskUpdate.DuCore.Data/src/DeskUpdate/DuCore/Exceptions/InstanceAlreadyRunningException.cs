/*
 * Raised by CallDuCoreExecute for an Error reply with ErrorCode 603; otherwise identical to
 * DuCoreException.
 */
using DeskUpdate.DuCore.Data;

namespace DeskUpdate.DuCore.Exceptions
{
    public class InstanceAlreadyRunningException : DuCoreException
    {
        public InstanceAlreadyRunningException(string callerName, OUT_Base result)
            : base(callerName, result)
        {
        }
    }
}
