/*
 * Raised by CallDuCoreExecute for an Error reply with ErrorCode 649; otherwise identical to
 * DuCoreException.
 */
using DeskUpdate.DuCore.Data;

namespace DeskUpdate.DuCore.Exceptions
{
    public class KB2533623RequiredException : DuCoreException
    {
        public KB2533623RequiredException(string callerName, OUT_Base result)
            : base(callerName, result)
        {
        }
    }
}
