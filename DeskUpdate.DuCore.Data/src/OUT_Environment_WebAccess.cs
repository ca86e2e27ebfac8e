/*
 * Web-access states that Newtonsoft.Json writes as strings, using the EnumMember value where one
 * is given, so PING_TO_WEB_SERVICE_FAILED becomes "PING TO WEB SERVICE FAILED". OK and QUERYING
 * have no EnumMember value, so they keep their identifiers.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DeskUpdate.DuCore.Data
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum OUT_Environment_WebAccess
    {
        OK,

        [EnumMember(Value = "PING TO WEB SERVICE FAILED")]
        PING_TO_WEB_SERVICE_FAILED,
        [EnumMember(Value = "WEB SERVICE OFFLINE")]
        WEB_SERVICE_OFFLINE,
        [EnumMember(Value = "ACCESS BLOCKED FOR RESTRICTED COUNTRY")]
        ACCESS_BLOCKED_FOR_RESTRICTED_COUNTRY,
        [EnumMember(Value = "HIGH ENCRYPTION LOG ENABLED")]
        HIGH_ENCRYPTION_LOG_ENABLED,

        QUERYING
    }
}
