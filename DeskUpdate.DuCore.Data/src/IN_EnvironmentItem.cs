/*
 * Items a caller asks EnvironmentCheck about, sent as name strings; each has a same-named nullable
 * field in OUT_EnvironmentCheckResult.
 */
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    // __force_export__
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum IN_EnvironmentItem
    {
        BatteryLevel,
        Elevated,
        DiskFreeSpace,
        WebAccess,
        LocalContentAvailable,
        RunningModule
    }
}
