/*
 * Accepted reply carrying operating-system identification copied from an OSInfoData at
 * construction. The OS value is serialized under the name "OS", and the other properties keep
 * their C# names.
 */
using DuProcess;
using Newtonsoft.Json;

namespace PingDriver
{
    class GetCurrentProductIdResponse : Response
    {
        public string Manufacturer       { get; }
        [JsonProperty("OS")]
        public string Os                  { get; }
        public string MarketingName      { get; }
        public string Architecture       { get; }
        public string Board              { get; }

        public GetCurrentProductIdResponse(OSInfoData info)
            : base("Accepted")
        {
            Manufacturer = info.Manufacturer;
            Os = info.OS;
            MarketingName = info.MarketingName;
            Architecture = info.Architecture;
            Board = info.Board;
        }
    }
}
