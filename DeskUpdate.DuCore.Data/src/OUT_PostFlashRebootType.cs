/*
 * Post-flash reboot kinds, serialized as the lowercase strings "reboot" or "shutdown".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DeskUpdate.DuCore.Data
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum OUT_PostFlashRebootType
    {
        reboot,
        shutdown
    }
}
