/*
 * Copies a single file or a whole folder tree, creating target folders as needed.
 */
using System.IO;

namespace DuProcess {
	public static class FileHelper {
		public static void CopyFile(string from, string to) {
			// An existing folder, or a target ending in a slash, means the file keeps its source
			// name inside that folder.
			if (Directory.Exists(to) || to.EndsWith("\\") || to.EndsWith("/")) {
				to = Path.Combine(to, Path.GetFileName(from));
			}

			var folder = Path.GetDirectoryName(Path.GetFullPath(to));
			Directory.CreateDirectory(folder);
			File.Copy(from, to, true);
		}

		public static void CopyTree(string from, string to, bool overwrite) {
			Directory.CreateDirectory(to);
			foreach (var file in Directory.GetFiles(from)) {
				var target = Path.Combine(to, Path.GetFileName(file));
				// Without overwrite, files already present are left alone, but every subfolder is
				// still recursed into.
				if (overwrite || !File.Exists(target)) {
					File.Copy(file, target, true);
				}
			}

			foreach (var dir in Directory.GetDirectories(from)) {
				CopyTree(dir, Path.Combine(to, Path.GetFileName(dir)), overwrite);
			}
		}
	}
}
