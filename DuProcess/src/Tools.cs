/*
 * Helpers that run programs from a tools folder next to the entry executable and parse flag
 * strings into booleans.
 */
using System.IO;
using System.Reflection;
using Serilog;

namespace DuProcess {
	public static class Tools {
		public static (int Code, string Stdout, string Stderr) RunTool(string tool, string args, string workingDir = null) {
			return ProcessHelper.Run(Path.Combine(DirName, "tools", tool), args, workingDir);
		}

		/// <summary>
		/// Null or empty gives false. "true"/"1" and "false"/"0" match regardless of case, and any
		/// other value, such as "yes", throws.
		/// </summary>
		public static bool ToBool(this string s) {
			if (string.IsNullOrEmpty(s)) {
				return false;
			}

			switch (s.ToLowerInvariant()) {
				case "true":
				case "1":
					return true;
				case "false":
				case "0":
					return false;
			}

			throw new System.Exception($"Can't translate {s} to bool");
		}

		static string DirName {
			get {
				// Computed and logged again on every access. When Globals.Logger is null, nothing
				// is logged.
				var location = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
				Globals.Logger?.Information("DirName: {location}", location);
				return location;
			}
		}

	}
}
