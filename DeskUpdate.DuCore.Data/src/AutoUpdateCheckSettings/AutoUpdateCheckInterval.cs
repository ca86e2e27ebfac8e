/*
 * Newtonsoft.Json writes these intervals as their lowercase names, for example "monthly".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DeskUpdate.DuCore.Data.AutoUpdateCheckSettings
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum AutoUpdateCheckInterval
    {
        weekly,
        monthly
    }
}
