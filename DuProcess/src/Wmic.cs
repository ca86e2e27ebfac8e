/*
 * Reads one property of a WMI class by running wmic with /format:value output, which prints each
 * property as Name=Value.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace DuProcess {
	public static class Wmic {
		public static string Query(string className, string name) {
			var arguments = $"{className} get {name} /format:value";
			var (exitCode, stdout, _) = ProcessHelper.Run("wmic", arguments, ".", ignoreStderr: true);
			if (exitCode != 0) {
				throw new Exception($"WMIC {arguments} returned {exitCode}");
			}

			// Drops blank lines and splits each line at its first '=', so for the name "Version"
			// the line "Version=6.1.7601" gives "6.1.7601". The name match ignores case, and the
			// first match is used.
			var v = new Regex("\\r?\\n").Split(stdout.Trim()).Where(it => !string.IsNullOrEmpty(it)).Select(it => it.Split(new[] {'='}, 2))
				.Where(it => it[0].ToLowerInvariant() == name.ToLowerInvariant()).Select(it => it[1]).FirstOrDefault();
			// Throws when no line carries the requested name.
			if (v == null) {
				throw new Exception("No return value");
			}

			return v;
		}
	}
}
