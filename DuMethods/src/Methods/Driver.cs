/*
 * Installs driver INF files, chosen by semicolon-separated patterns, through the DiInstallDriver
 * call in newdev.dll. Include patterns match only the package folder's top level and each must
 * match something; matched directories expand to their top-level *.inf entries. Exclude patterns
 * are searched recursively, and any include result whose full path equals an excluded path,
 * ignoring case, is dropped. Files install in order, and RebootLater is returned when any install
 * asks for a reboot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

using IOPath = System.IO.Path;

namespace DuMethods.Methods
{
    class Driver : IMethodInstance
    {
        [DllImport("newdev.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DiInstallDriver([In] IntPtr hwndParent, [In] string FullInfPath, [In] uint Flags, out bool NeedReboot);

        [PackageFolder]
        public string Folder { get; set; }

        [MethodParameter]
        public string ExcludeFiles { get; set; }

        [MethodParameter]
        public string FilesOrPath { get; set; }

        public RebootFlags Run()
        {
            Globals.Logger?.Debug($"Running driver excludeFiles = '{ExcludeFiles}' filesOrPath = '${FilesOrPath}'");

            // Empty pieces from leading, trailing or doubled semicolons are dropped before any
            // search.
            var excludeFiles = ExcludeFiles.Split(';');
            var excludes = excludeFiles
                .Where(it => !string.IsNullOrEmpty(it))
                .SelectMany(GetFileSystemEntries)
                .ToList();
            Globals.Logger?.Debug($"Excluding files: {string.Join(";", excludes)}");

            var filesOrPath = FilesOrPath.Split(';');
            var patterns = filesOrPath
                .Where(it => !string.IsNullOrEmpty(it))
                .ToList();
            Globals.Logger?.Debug($"Patterns: {string.Join("; ", patterns)}");

            // For FilesOrPath "drivers" and ExcludeFiles "old.inf", the drivers directory expands
            // to drivers\a.inf and drivers\old.inf, the recursive exclude search finds that same
            // drivers\old.inf, and only a.inf remains.
            var files = patterns
                .SelectMany(GetFileSystemEntriesNotEmpty)
                .SelectMany(it => Directory.Exists(it) ? Directory.GetFileSystemEntries(it, "*.inf") : new string[] { it })
                .Where(it => !excludes.Any(f => string.Compare(f.ToLowerInvariant(), it.ToLowerInvariant()) == 0))
                .ToList();
            Globals.Logger?.Debug($"Processing files: {string.Join("; ", files)}");

            // Now try to install these files
            bool needReboot = false;
            // The first failed install throws, so files installed before it stay installed and
            // later ones are not tried.
            foreach (var file in files)
            {
                Globals.Logger?.Debug("Trying to install {file}", file);

                bool retValue = DiInstallDriver(IntPtr.Zero, file, 2, out var fileNeedsReboot);
                if (retValue == false)
                {
                    Globals.Logger?.Error("Failed to install {file}", file);
                    throw new Exception("Installation of {0} returned an error".FormatWith(file));
                }

                Globals.Logger?.Debug("Successfully installed {file}", file);
                // OR-accumulation keeps a reboot request from any single file, e.g. false, true,
                // false ends as true.
                needReboot |= fileNeedsReboot;
            }

            Globals.Logger?.Debug("Driver method completed successfully. needsReboot={needsReboot}", needReboot);

            return needReboot ? RebootFlags.RebootLater : RebootFlags.NoReboot;
        }

        private IEnumerable<string> GetFileSystemEntriesNotEmpty(string pattern)
        {
            var result = Directory.EnumerateFileSystemEntries(Folder, pattern).Select(it => IOPath.GetFullPath(it));
            // An include pattern that matches nothing throws with the pattern and folder, instead
            // of silently installing fewer files.
            if (!result.Any())
            {
                throw new Exception("Failed to find a file for pattern {0} in {1}"
                    .FormatWith(pattern, Folder));
            }

            return result;
        }

        private IEnumerable<string> GetFileSystemEntries(string pattern)
        {
            // Errors raised while starting the exclude search are logged and give an empty list,
            // so a bad exclude pattern excludes nothing rather than stopping the install.
            try
            {
                return Directory.EnumerateFileSystemEntries(Folder, pattern, SearchOption.AllDirectories)
                    .Select(it => IOPath.GetFullPath(it));
            }
            catch (Exception e)
            {
                Globals.Logger?.Information($"Failed to enumerate {pattern}: {e.Message}");
                return new List<string>();
            }
        }
    }
}
