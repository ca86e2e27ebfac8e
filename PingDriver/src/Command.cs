/*
 * JSON request model filled from each input block. The attributes fix the wire names, and when
 * ContinueAfterReboot is absent, Populate fills it from DefaultValue as false.
 */
using System.ComponentModel;
using Newtonsoft.Json;

namespace PingDriver
{
    class Command
    {
        [JsonProperty("GUID")]
        public string Guid { get; set; }

        [JsonProperty("Command")]
        public string Cmd { get; set; }

        [JsonProperty("Files")]
        public string[] Files { get; set; }

        [JsonProperty("InstallPackages")]
        public InstallRequest[] InstallPackages { get; set; }

        [DefaultValue(false), JsonProperty("ContinueAfterReboot", DefaultValueHandling = DefaultValueHandling.Populate)]
        public bool ContinueAfterReboot { get; set; }
    }
}
