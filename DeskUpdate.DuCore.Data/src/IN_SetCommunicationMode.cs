using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    // __force_export__
    public class IN_SetCommunicationMode : IN_Base
    {
        /// <summary>
        ///     Select communication provider and to be used as a source for computer/bios information.
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public IN_CommunicationMode Mode;
    }
}
