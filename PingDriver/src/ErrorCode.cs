/*
 * Lists the error codes that install results carry; NoError is zero, and the others count up from
 * one.
 */
namespace PingDriver
{
	enum ErrorCode : int
	{
		NoError = 0,
		UnexpectedException,
		MissingGuid,
		MissingCommand,
		UnknownCommand,
		NotImplemented,
		FailedToReadOsInfo,
		UnknownCondition,
		MissingParameter,
		ConditionEvaluationError,
		ExpressionSyntaxError,
		FailedToReadPackageDescription,
		FileArgumentMissing,
		InstallationAlreadyRunning,
	}
}
