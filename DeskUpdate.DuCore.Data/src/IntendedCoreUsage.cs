using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum IntendedCoreUsage
    {
        /// <summary>
        /// Load all modules; No application consciousness for WebAPI.
        /// </summary>
        Full,
        /// <summary>
        /// Loads only module for communication (and dumming for computer info). This enables application compatibility.
        /// </summary>
        CommunicationForDuManager
    }
}
