// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    /// <summary>
    ///     DuCore delivers values for every environment configuration item which was requested. It will return null
    ///     for every value when an error occurs during environment check which makes it unable to get all informations.
    ///     In this case the OUT_Base will indicate general success but also return a detailed error reason.
    /// </summary>
    public class OUT_EnvironmentCheck : OUT_Base
    {
        public OUT_EnvironmentCheckResult CheckResult;
    }
}
