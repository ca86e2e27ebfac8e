/*
 * Copies a file or a directory tree from From to To, both env-expanded and resolved against the
 * package folder when relative. A source that is neither a file nor a directory is logged and
 * throws. For a directory, an environment.cmd at its top level is run through cmd.exe before the
 * tree copy.
 */
using DuProcess;

namespace DuMethods.Methods
{
    public class CopyData : IMethodInstance
    {
        [PackageFolder]
        public string Folder { get; set; }

        [MethodParameter(ExpandEvironmentString = true, ParameterType = MethodParameterType.File)]
        public string From { get; set; }

        [MethodParameter(ExpandEvironmentString = true, ParameterType = MethodParameterType.File)]
        public string To { get; set; }

        /// <summary>
        /// No DefaultValue is set, so every CopyData call must supply Update.
        /// </summary>
        [MethodParameter]
        public bool Update { get; set; }

        public RebootFlags Run()
        {
            bool isFile = System.IO.File.Exists(From);
            bool isFolder = System.IO.Directory.Exists(From);

            Globals.Logger?.Information("Running CopyData from {from} to {to} Update={update}", From, To, Update);

            if (!isFile && !isFolder)
            {
                Globals.Logger?.Error("{From} does not exists", From);
                throw new System.Exception("No such file or directory: {0}".FormatWith(From));
            }
            else if (isFile)
            {
                Globals.Logger?.Information("Copy file from {from} to {to}", From, To);
                FileHelper.CopyFile(From, To);
            }
            else
            {
                var envScript = System.IO.Path.Combine(From, "environment.cmd");
                if (System.IO.File.Exists(envScript))
                {
                    Globals.Logger?.Information("Running environment script {envscript}", envScript);
                    // The script path is quoted so folders with spaces survive, and From is passed
                    // as the folder for the run.
                    ProcessHelper.RunAndThrowErrorOnNull("cmd.exe", "/c \"{0}\"".FormatWith(envScript), From);
                }

                Globals.Logger?.Information("Copy directory {from} to {to}", From, To);
                // The negation of Update is passed, so Update=true sends false to CopyTree and
                // Update=false sends true.
                FileHelper.CopyTree(From, To, !Update);
            }

            return RebootFlags.NoReboot;
        }
    }
}
