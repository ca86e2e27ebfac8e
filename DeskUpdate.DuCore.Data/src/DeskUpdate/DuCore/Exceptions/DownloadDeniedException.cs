/*
 * Raised by CallDuCoreExecute for an Error reply with ErrorCode 655; otherwise identical to
 * DuCoreException.
 */
using DeskUpdate.DuCore.Data;

namespace DeskUpdate.DuCore.Exceptions
{
    public class DownloadDeniedException : DuCoreException
    {
        public DownloadDeniedException(string callerName, OUT_Base result)
            : base(callerName, result)
        {
        }
    }
}
