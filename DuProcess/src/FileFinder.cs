/*
 * Finds a file the way a shell finds a program: rooted names are checked directly, and other names
 * in the given folder and then in each PATH folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DuProcess {
	public class FileFinder {
		static readonly string[] ProgramExtensions = { ".exe", ".com", ".cmd", ".bat" };

		public string FindFile(string name, string folder) {
			var names = new List<string> { name };
			// A name without an extension is tried as is first, then with .exe, .com, .cmd and
			// .bat in that order.
			if (!Path.HasExtension(name)) {
				names.AddRange(ProgramExtensions.Select(ext => name + ext));
			}

			if (Path.IsPathRooted(name)) {
				return names.FirstOrDefault(File.Exists);
			}

			var folders = new List<string>();
			if (!string.IsNullOrEmpty(folder)) {
				folders.Add(folder);
			}
			folders.AddRange((Environment.GetEnvironmentVariable("PATH") ?? "").Split(new[] { Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries));

			// Every candidate name is tried in one folder before the next folder, and the first
			// hit is returned as a full path.
			return folders.SelectMany(dir => names.Select(it => Path.Combine(dir, it)))
				.Where(File.Exists)
				.Select(Path.GetFullPath)
				.FirstOrDefault();
		}
	}
}
