using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DeskUpdate.DuCore.Data
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum OUT_Package_Status
    {
        error,
        available, // Flag set by agent to indicate that the package is present on the system. If "absent", "already_installed", "installable" or "not_installable" flags are not present
        [EnumMember(Value = "already_installed")]
        alreadyinstalled, //  Flag set by agent to indicate that the package is already installed on the system
        installable, //  Flag set by agent to indicate that the package is not installed on the system and it is eligible for installation
        [EnumMember(Value = "not_installable")]
        notinstallable //  Flag set by agent to indicate that the package is not installed on the system and it is not eligible for installation
    }
}
