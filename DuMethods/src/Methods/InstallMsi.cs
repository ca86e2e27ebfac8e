/*
 * Installs an MSI package by running msiexec.exe with an /i argument built from File plus optional
 * /quiet and /norestart switches. File is env-expanded and folder-resolved; the three bool
 * parameters have no defaults, so each must be given.
 */
using System;
using System.IO;
using IOPath = System.IO.Path;

namespace DuMethods.Methods
{
    public class InstallMsi : IMethodInstance
    {
        [PackageFolder]
        public string Folder { get; set; }

        [MethodParameter(ExpandEvironmentString = true, ParameterType = MethodParameterType.File)]
        public string File { get; set; }

        [MethodParameter]
        public bool ignoreReturnCode { get; set; }

        [MethodParameter]
        public bool Quiet { get; set; }

        [MethodParameter]
        public bool Norestart { get; set; }

        public RebootFlags Run()
        {
            return RunInstallMsi(Folder, CreateMsiParameter(File, Quiet, Norestart), ignoreReturnCode);
        }

        private static string CreateMsiParameter(string file, bool quiet, bool norestart)
        {
            // For File C:\pkg\a.msi, Quiet true and Norestart false this yields /i "C:\pkg\a.msi"
            // /quiet; the quotes keep paths with spaces intact.
            return $"/i \"{file}\"" + (quiet ? " /quiet" : "") + (norestart ? " /norestart" : "");
        }

        public RebootFlags RunInstallMsi(string folder, string parameter, bool _ignoreReturnCode)
        {
            try
            {
                Globals.Logger?.Information("Running msiexec {parameter}", parameter);
                // Nonzero exit codes count as errors unless _ignoreReturnCode is true.
                DuProcess.ProcessHelper.RunAndThrowOnError("msiexec.exe", parameter, folder, ec => ec != 0 && !_ignoreReturnCode);
                return RebootFlags.NoReboot;
            }
            catch (Exception e)
            {
                // Any failure is rethrown as a new exception holding the argument string and the
                // original message, not the original exception.
                throw new Exception("msiexec.exe {0}  returned an error: {1}".FormatWith(parameter, e.Message));
            }
        }
    }
}
