/*
 * Writes one Section, Key and Value entry into an INI file through IniFile.WriteOrDelete; File is
 * env-expanded and folder-resolved, while Section, Key and Value are required and passed
 * unexpanded.
 */
using System;

namespace DuMethods.Methods
{
    public class SetIniFile : IMethodInstance
    {
        [PackageFolder]
        public string Folder { get; set; }

        [MethodParameter(ExpandEvironmentString = true, ParameterType = MethodParameterType.File)]
        public string File { get; set; }

        [MethodParameter]
        public string Section { get; set; }

        [MethodParameter]
        public string Key { get; set; }

        [MethodParameter]
        public string Value { get; set; }

        public RebootFlags Run()
        {
            try
            {
                DuProcess.IniFile.WriteOrDelete(File, Section, Key, Value);
                return RebootFlags.NoReboot;
            }
            catch (Exception e)
            {
                // Errors are rethrown naming the key, value and file together with the original
                // message.
                throw new Exception("Failed to write {0}={1} to {2}: {3}".FormatWith(Key, Value, File, e.Message));
            }
        }
    }
}
