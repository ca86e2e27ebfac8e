/*
 * Battery state from EnvironmentCheck; DONT_CARE is exchanged as the JSON string "DONT CARE", with
 * a space.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace DeskUpdate.DuCore.Data
{
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum OUT_Environment_BatteryLevel
    {
        OK,
        [EnumMember(Value = "DONT CARE")]
        DONT_CARE,
        INSUFFICIENT
    }
}
