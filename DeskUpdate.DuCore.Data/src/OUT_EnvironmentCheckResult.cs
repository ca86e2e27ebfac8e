/*
 * Answers to EnvironmentCheck, with one nullable field per IN_EnvironmentItem. Fields the response
 * JSON omits or sends as null stay null, so callers must check each value before use.
 */
using Newtonsoft.Json;

namespace DeskUpdate.DuCore.Data
{
    /// <summary>
    /// OUT|OUT;OUT_EnvironmentCheck
    /// </summary>
    public class OUT_EnvironmentCheckResult
    {
        public OUT_Environment_BatteryLevel? BatteryLevel;

        public OUT_Environment_Elevated? Elevated;

        public OUT_Environment_DiskFreeSpace? DiskFreeSpace;

        public OUT_Environment_WebAccess? WebAccess;

        public bool? LocalContentAvailable;

        public INOUT_Module? RunningModule;
    }
}
