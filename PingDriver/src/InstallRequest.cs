/*
 * One InstallSoftware entry: a package description file and its package folder.
 */
using Newtonsoft.Json;

namespace PingDriver
{
    class InstallRequest
    {
        [JsonProperty("File")]
        public string File { get; set; }

        [JsonProperty("PackageFolder")]
        public string PackageFolder { get; set; }
    }
}
