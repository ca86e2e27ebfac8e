/*
 * Raised by CallDuCoreExecute for an Error reply with ErrorCode 656; otherwise identical to
 * DuCoreException.
 */
using DeskUpdate.DuCore.Data;

namespace DeskUpdate.DuCore.Exceptions
{
    public class WebServiceOfflineException : DuCoreException
    {
        public WebServiceOfflineException(string callerName, OUT_Base result)
            : base(callerName, result)
        {
        }
    }
}
