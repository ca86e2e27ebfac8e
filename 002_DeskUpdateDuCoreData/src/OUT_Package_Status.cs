using Newtonsoft.Json;

namespace DeskUpdate.DuCore.Data
{
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum OUT_Package_Status
    {
        UPDATE_AVAILABLE,
        UP_TO_DATE,
        ALREADY_INSTALLED,
        NOT_AVAILABLE_ON_DISK,
        NOT_SUPPORTED_ON_THIS_BOARD,
        ERROR
    }
}
