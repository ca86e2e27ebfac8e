using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace DeskUpdate.DuCore.Data
{
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum OUT_Package_Status
    {
        UPDATE_AVAILABLE,
        UP_TO_DATE,
        ALREADY_INSTALLED, //  Flag set by agent to indicate that the package is already installed on the system
        NOT_AVAILABLE_ON_DISK,
        NOT_SUPPORTED_ON_THIS_BOARD,
        ERROR,
        available, // Flag set by agent to indicate that the package is present on the system. If "absent", "already_installed", "installable" or "not_installable" flags are not present
        installable, //  Flag set by agent to indicate that the package is not installed on the system and it is eligible for installation
        [EnumMember(Value = "not_installable")]
        notinstallable //  Flag set by agent to indicate that the package is not installed on the system and it is not eligible for installation
    }
}
