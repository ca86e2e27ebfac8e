/*
 * Per-file result of GetFileInformation. FileFound tells whether the file was found; MD5Hash and
 * FileSize are nullable and skipped when null, so an entry can hold just FileName and FileFound.
 */
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class OUT_FileInformationEntry
    {
        public string FileName { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string MD5Hash { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long? FileSize { get; set; }
        /// <summary>
        ///     Indicates success of OUT_FileInformation.
        /// </summary>
        public bool FileFound { get; set; }
    }
}
