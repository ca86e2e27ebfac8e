/*
 * Merges two INI files by passing File and AddThis, both env-expanded and resolved against the
 * package folder when relative, to IniFile.Merge; the method always reports no reboot on success.
 */
using DuProcess;

using System;
using System.IO;

using IOPath = System.IO.Path;

namespace DuMethods.Methods
{
    public class MergeIniFile : IMethodInstance
    {
        [PackageFolder]
        public string Folder { get; set; }

        [MethodParameter(ExpandEvironmentString = true, ParameterType = MethodParameterType.File)]
        public string File { get; set; }

        [MethodParameter(ExpandEvironmentString = true, ParameterType = MethodParameterType.File)]
        public string AddThis { get; set; }

        public RebootFlags Run()
        {
            try
            {
                Globals.Logger?.Information("Merging inifiles {left} and {right}", File, AddThis);
                IniFile.Merge(File, AddThis);
                return RebootFlags.NoReboot;
            }
            catch (Exception e)
            {
                // Failures are rethrown with both paths and the original message, so the log shows
                // which pair failed.
                throw new Exception("Failed to merge {0} with {1}: {2}"
                    .FormatWith(File, AddThis, e.Message));
            }
        }
    }
}
