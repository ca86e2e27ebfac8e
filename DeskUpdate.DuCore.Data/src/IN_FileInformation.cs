/*
 * Request carrying the file names passed to GetFileInformation.
 */
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class IN_FileInformation : IN_Base
    {
        public List<string> FileNames { get; set; }
    }
}
