/*
 * Elevation result from EnvironmentCheck, exchanged as "OK" or "INSUFFICIENT".
 */
using Newtonsoft.Json;

namespace DeskUpdate.DuCore.Data
{
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum OUT_Environment_Elevated
    {
        OK,
        INSUFFICIENT
    }
}
