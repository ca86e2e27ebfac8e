/*
 * Mode sent by SetCommunicationMode, serialized as the lowercase strings "local" or "web".
 */
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum IN_CommunicationMode
    {
        local,
        web
    }
}
