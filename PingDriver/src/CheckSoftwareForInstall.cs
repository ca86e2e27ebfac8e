/*
 * Classifies each requested package description file as already_installed, installable,
 * not_installable or error. PackageReader starts every file read at once, and the loop then waits
 * for each result in input order. The package's InstallCheck is evaluated first, and only when it
 * is false is the combined condition tried: the package condition and at least one subpackage
 * condition. Any exception for one file becomes that file's "error" entry with the exception
 * message, so one bad file never aborts the others. The response holds one entry per input file,
 * in input order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Serilog;

namespace PingDriver
{
    class CheckSoftwareForInstall
    {
        private readonly string[] _files;

        public CheckSoftwareForInstall(string[] files)
        {
            // A null Files list throws FilesArgumentMissing, which Program turns into an error
            // reply carrying the request's GUID.
            _files = files ?? throw new FilesArgumentMissing();
        }

        public Response Run()
        {
            var packageReads = PackageReader.Read(_files);
            var result = new List<PackageInstallInfo>();
            foreach(var pr in packageReads)
            {
                try
                {
                    // Result blocks until this file's read finishes, so read or parse failures
                    // from PackageReader surface here and fall into the catch below.
                    var package = pr.package.Result;
                    // Every subpackage condition is awaited here, so a failure in any one of them
                    // makes the whole entry "error", even when InstallCheck alone would have
                    // decided it.
                    var subConditions = package.Subpackages.Select(it => it.Condition.Result).ToList();
                    var condition = package.Condition.Result;
                    var totalCondition = new AndCondition(new List<Condition>()
                    {
                        condition,
                        new OrCondition(subConditions)
                    });

                    // InstallCheck wins: a package that passes it is reported already_installed
                    // and the combined condition is never evaluated.
                    if (EvaluateCondition("InstallCheck", package.InstallCheck.Result, pr.package.Result))
                    {
                        Log.Information($"Package {package.FileName} is already_installed");
                        result.Add(new PackageInstallInfo(pr.file, "already_installed"));
                    }
                    else if (EvaluateCondition("TotalCondition", totalCondition, pr.package.Result))
                    {
                        Log.Information($"Package {package.FileName} is installable");
                        result.Add(new PackageInstallInfo(pr.file, "installable"));
                    }
                    else
                    {
                        Log.Information($"Package {package.FileName} is not_installable");
                        result.Add(new PackageInstallInfo(pr.file, "not_installable"));
                    }
                }
                catch (Exception e)
                {
                    // Only this path sets ErrorReason; the other entries leave it null.
                    result.Add(new PackageInstallInfo(pr.file, "error", e.Message));
                }
            }

            var response = new CheckSoftwareForInstallResponse(result.ToArray());
            return response;
        }

        private bool EvaluateCondition(string name, Condition condition, Package package)
        {
            // Logging before and after means a condition that throws leaves only this first line
            // in the log.
            Log.Information($"Evaluating {name} for package {package.FileName}");

            var result = condition.Evaluate(package);
            Log.Information($"Evaluating {name} for package {package.FileName} returned {result}");

            return result;
        }
    }

    class CheckSoftwareForInstallResponse : Response
    {
        public CheckSoftwareForInstallResponse(PackageInstallInfo[] packages) : base("Accepted")
        {
            Packages = packages;
        }

        public PackageInstallInfo[] Packages { get; }
    }

    struct PackageInstallInfo
    {
        public PackageInstallInfo(string file, string status, string errorMsg = null)
        {
            File = file;
            Status = status;
            ErrorReason = errorMsg;
        }

        public string ErrorReason { get; set; }

        public string File { get; }
        public string Status { get; }
    }
}
