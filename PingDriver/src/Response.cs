/*
 * Base reply model serialized to JSON. GUID starts as "Unknown" until Program copies in the
 * request's GUID, and each shown subclass sets Status to "Accepted".
 * GetProgressInformationResponse adds progress counters, the current file, an error reason and
 * per-package results.
 */
using Newtonsoft.Json;

namespace PingDriver
{
    class Response
    {
        [JsonProperty("GUID")]
        public string Guid { get; set; }
        public string Status { get; set; }

        public Response(string status)
        {
            Guid = "Unknown";
            Status = status;
        }
    }

    class GetProgressInformationResponse : Response
    {
        public GetProgressInformationResponse() : base("Accepted"){ }

        public int PackagesDone { get; set; }
        public int PackagesTotal { get; set; }

        public string CurrentPackageFile { get; set; }

        public string ErrorReason { get; set; }

        public PackageInstallResult[] InstalledPackageFiles {get;set;}

        /// <summary>
        /// One shared static instance; Program writes each request's GUID onto it, so it keeps the
        /// GUID of the most recent progress request.
        /// </summary>
        public static GetProgressInformationResponse DefaultResponse = new GetProgressInformationResponse();
    }
}
