using System;


// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    /// <summary>
    ///     Returns information about a currently running installation or paused by user download. Null-Value for
    ///     OperationStartedAt when no Pending operation was found.
    /// </summary>
    public class OUT_CheckForPendingOperation : OUT_Base
    {
        public bool PendingOperation;
        public DateTime? OperationStartedAt;
        public OUT_PendingReason PendingReason;
    }
}
