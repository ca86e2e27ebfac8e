/*
 * Error type carrying an ErrorCode and a reason that renders itself as the JSON error reply. Each
 * subclass fixes the code and builds the message for one case: condition parsing and evaluation,
 * package reading, missing arguments and concurrent installs. Program catches these and calls
 * ToResponse with the request's GUID, or with "Unknown" when no request was parsed.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PingDriver
{
    class PingErrorException : Exception
    {
        public ErrorCode ErrorCode { get; }
        public string ErrorReason { get; }

        public PingErrorException(ErrorCode errorCode, string errorReason) : base(errorReason)
        {
            ErrorCode = errorCode;
            ErrorReason = errorReason;
        }

        /// <summary>
        /// Builds an anonymous object so the reply has exactly the fields ErrorCode, ErrorReason,
        /// Status "Error" and GUID, serialized as indented JSON.
        /// </summary>
        public string ToResponse(string guid)
        {
            var response = new
            {
                ErrorCode,
                ErrorReason,
                Status = "Error",
                GUID = guid
            };
            return JsonConvert.SerializeObject(response, Formatting.Indented);
        }
    }

    class UnknownConditionError : PingErrorException
    {
        public UnknownConditionError(string name) : base(ErrorCode.UnknownCondition, $"Unknown condition {name}")
        {
        }
    }

    class MissingParameterError : PingErrorException
    {
        /// <summary>
        /// The values are joined with ";", so ["a","b"] yields "Missing parameter for condition X:
        /// a;b".
        /// </summary>
        public MissingParameterError(string name, IEnumerable<string> values) : base(ErrorCode.MissingParameter, $"Missing parameter for condition {name}: {string.Join(";", values)}")
        {

        }
    }

    class ConditionEvaluationError : PingErrorException
    {
        /// <summary>
        /// Only the inner exception's message is kept; the inner exception itself is not passed to
        /// the base class.
        /// </summary>
        public ConditionEvaluationError(Exception e) : base(ErrorCode.ConditionEvaluationError, $"Failed to evaluate condition: {e.Message}")
        {
        }
    }

    class ExpressionSyntaxError : PingErrorException
    {
        public ExpressionSyntaxError(string msg) : base(ErrorCode.ExpressionSyntaxError, $"Failed to evaluate condition: {msg}")
        { }
    }

    class FailedToReadPackageDescriptionError : PingErrorException
    {
        public FailedToReadPackageDescriptionError(Exception e) : base(ErrorCode.FailedToReadPackageDescription, $"Failed to read package description: {e.Message}")
        {
        }
    }

    class FilesArgumentMissing : PingErrorException
    {
        public FilesArgumentMissing() : base(ErrorCode.FileArgumentMissing, $"The argument Files is missing")
        {
        }
    }

    class InstallationAlreadyRunningError : PingErrorException
    {
        public InstallationAlreadyRunningError() : base(ErrorCode.InstallationAlreadyRunning, "Installation is already running")
        {
        }
    }
}
