/*
 * Base exception for Error replies from DuCore. It keeps the reply's ErrorCode and ErrorReason
 * and, unless a message is given, builds one naming the command, e.g. "DuCore.DownloadFiles
 * returned an error:" followed by the reason and code.
 */
using System;
using DeskUpdate.DuCore.Data;

namespace DeskUpdate.DuCore.Exceptions
{
    public class DuCoreException : Exception
    {
        public DuCoreException(string callerName, OUT_Base result, string message = null)
            : base(FormatMessage(callerName, result, message))
        {
            ErrorCode = result.ErrorCode;
            ErrorReason = result.ErrorReason;
        }

        public int ErrorCode { get; }
        public string ErrorReason { get; }

        private static string FormatMessage(string callerName, OUT_Base result, string message = null)
        {
            return message ?? $"DuCore.{callerName} returned an error:\n\n{result.ErrorReason}\n\nErrorCode: {result.ErrorCode}";
        }
    }
}
