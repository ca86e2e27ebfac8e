/*
 * Edits INI files as lists of lines. Setting, deleting or merging a key leaves every other line,
 * comment and blank line as it was, and then the whole file is written back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DuProcess {
	public static class IniFile {
		public static void WriteOrDelete(string file, string section, string key, string value) {
			var lines = File.Exists(file) ? File.ReadAllLines(file).ToList() : new List<string>();
			// An empty or null value deletes the key instead of writing it.
			Set(lines, section, key, value, string.IsNullOrEmpty(value));
			File.WriteAllLines(file, lines);
		}

		public static void Merge(string file, string addThis) {
			var lines = File.Exists(file) ? File.ReadAllLines(file).ToList() : new List<string>();
			string section = null;
			// Lines before the first section header, comments starting with ';' and lines without
			// '=' are skipped.
			foreach (var line in File.ReadAllLines(addThis).Select(it => it.Trim())) {
				if (line.StartsWith("[") && line.EndsWith("]")) {
					section = line.Substring(1, line.Length - 2).Trim();
				}
				else if (section != null && line.Contains("=") && !line.StartsWith(";")) {
					var kv = line.Split(new[] { '=' }, 2);
					Set(lines, section, kv[0].Trim(), kv[1].Trim(), false);
				}
			}
			File.WriteAllLines(file, lines);
		}

		static void Set(List<string> lines, string section, string key, string value, bool delete) {
			var start = lines.FindIndex(it => IsSection(it, section));
			if (start < 0) {
				if (!delete) {
					// A missing section is appended at the end together with the key; deleting
					// from a missing section does nothing.
					lines.Add($"[{section}]");
					lines.Add($"{key}={value}");
				}
				return;
			}

			// A section runs to the next line starting with '[' or to the end of the file.
			var end = lines.FindIndex(start + 1, it => it.Trim().StartsWith("["));
			end = end < 0 ? lines.Count : end;
			// Only the first matching key in the first matching section is changed or removed, and
			// names match ignoring case.
			var keyLine = lines.FindIndex(start + 1, end - start - 1, it => IsKey(it, key));
			if (delete) {
				if (keyLine >= 0) {
					lines.RemoveAt(keyLine);
				}
			}
			else if (keyLine >= 0) {
				lines[keyLine] = $"{key}={value}";
			}
			else {
				// A new key goes after the section's last non-blank line, so the blank lines that
				// separate sections stay below it.
				while (end > start + 1 && string.IsNullOrWhiteSpace(lines[end - 1])) {
					end--;
				}
				lines.Insert(end, $"{key}={value}");
			}
		}

		static bool IsSection(string line, string section) =>
			string.Equals(line.Trim(), $"[{section}]", StringComparison.OrdinalIgnoreCase);

		static bool IsKey(string line, string key) =>
			line.Contains("=") && string.Equals(line.Split('=')[0].Trim(), key, StringComparison.OrdinalIgnoreCase);
	}
}
