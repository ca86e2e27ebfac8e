/*
 * Runs a package's executable with a parameter string, passing the package folder along. File is
 * env-expanded and resolved as an executable, Parameter has no default and must be supplied, and
 * ignoreReturnCode defaults to false.
 */
using System;
using System.ComponentModel;

namespace DuMethods.Methods
{
    class Application : IMethodInstance
    {
        [PackageFolder]
        public string Folder { get; set; }

        [MethodParameter(ParameterType = MethodParameterType.Executable, ExpandEvironmentString = true)]
        public string File { get; set; }

        [MethodParameter]
        public string Parameter { get; set; }

        [MethodParameter(DefaultValue = "False")]
        public bool ignoreReturnCode { get; set; }

        public RebootFlags Run()
        {
            Globals.Logger?.Information($"Running {File} {Parameter} in folder {Folder}");
            try
            {
                // The predicate marks a nonzero exit code as an error unless ignoreReturnCode is
                // set; an exit code of zero always passes.
                DuProcess.ProcessHelper.RunAndThrowOnError(File, Parameter, Folder, ec => ec != 0 && !ignoreReturnCode);
                return RebootFlags.NoReboot;
            }
            catch (Exception e)
            {
                Globals.Logger?.Information(e, "Application returned an error");
                // A bare throw rethrows after logging, keeping the original exception and its
                // stack trace.
                throw;
            }
        }
    }
}
