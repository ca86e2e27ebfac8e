/*
 * Response of GetFileInformation; FileInformation holds the returned entries and is null if the
 * JSON omits it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class OUT_FileInformation : OUT_Base
    {
        public List<OUT_FileInformationEntry> FileInformation { get; set; }
    }
}
