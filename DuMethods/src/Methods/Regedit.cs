/*
 * Imports a registry file by running regedit.exe /s with File quoted, env-expanded and resolved
 * against the package folder, which is also passed along.
 */
using System;

namespace DuMethods.Methods
{
    public class Regedit : IMethodInstance
    {
        [PackageFolder]
        public string Folder { get; set; }

        [MethodParameter(ParameterType = MethodParameterType.File, ExpandEvironmentString = true)]
        public string File { get; set; }

        public RebootFlags Run()
        {
            try
            {
                Globals.Logger?.Information("Running regedit /s {file} in {folder}", File, Folder);
                DuProcess.ProcessHelper.RunAndThrowErrorOnNull("regedit.exe", "/s \"{0}\"".FormatWith(File), Folder);
                return RebootFlags.NoReboot;
            }
            catch (Exception e)
            {
                // The full exception is logged first, because the rethrown one keeps only its
                // message.
                Globals.Logger?.Error(e, "Regedit returned an error");
                throw new Exception("regedit.exe returned an error: {0}".FormatWith(e.Message));
            }
        }
    }
}
