/*
 * Status values that Newtonsoft.Json writes and reads by member name, such as
 * "RebootRequiredContinue", instead of by integer position.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DeskUpdate.DuCore.Data
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum OUT_Status
    {
        Accepted,
        Running,
        Done,
        RebootRequired,
        RebootRequiredContinue,
        ShutdownRequired,
        ShutdownRequiredContinue,
        Canceled,
        Error,
        NotModified
    }
}
