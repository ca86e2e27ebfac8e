/*
 * Runs an external program with no window and with redirected output, and hands each stdout and
 * stderr line to callbacks. Wrappers around that routine collect the output, test for a zero exit
 * code or throw on chosen exit codes. Every wrapper goes through RunAndLog. RunAndLog resolves the
 * program path, starts .exe and .com files directly and runs anything else through a temporary
 * .cmd file under cmd.exe.
 */
using System;
using System.Diagnostics;

using System.IO;
using System.Text;

namespace DuProcess {
	public static class ProcessHelper {
		static string CreateBatch(string prog, string args) {
			// Writes a one-line batch with the quoted program path and the raw arguments appended.
			// The caller deletes the file.
			var batchFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".cmd");
			File.WriteAllText(batchFile, $"\"{prog}\" {args}");
			return batchFile;
		}

		static FileFinder _fileFinder = new FileFinder();

		public static int RunAndLog(string prog, string args, string workingFolder, Action<string> logStdin, Action<string> logStderr) {
			var foundPath = _fileFinder.FindFile(prog, workingFolder);
			// A program that cannot be resolved gives 99 without starting anything, so callers see
			// it as an ordinary exit code.
			if (string.IsNullOrEmpty(foundPath)) {
				return 99;
			}
			
			string batchFile = null;
			Process process = null;
			try {
				// The extension test ignores case. Any other kind of file needs cmd.exe to run it.
				if (foundPath.ToUpperInvariant().EndsWith(".EXE") || foundPath.ToUpperInvariant().EndsWith(".COM")) {
					process = new Process {
						EnableRaisingEvents = true,
						StartInfo = {
							UseShellExecute = false,
							RedirectStandardOutput = true,
							RedirectStandardError = true,
							FileName = foundPath,
							Arguments = args,
							CreateNoWindow = true,
							WorkingDirectory = workingFolder ?? "."
						}
					};
				}
				else {
					batchFile = CreateBatch(foundPath, args);
					process = new Process {
						EnableRaisingEvents = true,
						StartInfo = {
							UseShellExecute = false,
							RedirectStandardOutput = true,
							RedirectStandardError = true,
							FileName = "cmd.exe",
							Arguments = $"/c \"{batchFile}\"",
							CreateNoWindow = true,
							WorkingDirectory = workingFolder ?? "."
						}
					};
				}

				
				// The handlers are attached before Start, and both asynchronous reads begin right
				// after it, so neither pipe can fill and stall the child. The final event at the
				// end of each stream carries null Data, and that null also reaches the callbacks.
				process.OutputDataReceived += (sender, e) => { logStdin(e.Data); };
				process.ErrorDataReceived += (sender, e) => { logStderr(e.Data); };
				process.Start();
				process.BeginOutputReadLine();
				process.BeginErrorReadLine();
				// The wait without a timeout also waits for both redirected streams to end, so
				// every callback has run before the exit code is read.
				process.WaitForExit();
				return process.ExitCode;
			}
			finally {
				// Runs even when Start throws, so the process is disposed and the temporary batch
				// file is removed.
				process?.Dispose();
				if (batchFile != null) {
					File.Delete(batchFile);
				}
			}
		}

		public static (int Code, string Stdout, string Stderr) Run(string prog, string args, string workingFolder = null, bool ignoreStdout = false, bool ignoreStderr = false) {
			var sbStderr = new StringBuilder();
			var sbStdout = new StringBuilder();

			// Appends each line with a newline. The null that arrives at the end of a stream adds
			// one empty line.
			var code = RunAndLog(prog, args, workingFolder, s => {
				if (!ignoreStdout) {
					sbStdout.AppendLine(s);
				}
			}, s => {
				if (!ignoreStderr) {
					sbStderr.AppendLine(s);
				}
			});

			return (code, sbStdout.ToString(), sbStderr.ToString());
		}

		public static bool RunAndCheck(string prog, string args, string workingFolder = null) {
			return RunAndLog(prog, args, workingFolder, s => { }, s => { }) == 0;
		}

		/// <summary>
		/// IsErrorCode decides which exit codes count as failure, and that includes 99 from an
		/// unresolved program.
		/// </summary>
		public static void RunAndThrowOnError(string prog, string args, string workingFolder, Func<int, bool> IsErrorCode) {
			var code = RunAndLog(prog, args, workingFolder, s => { }, s => { });
			if (IsErrorCode(code)) {
				throw new Exception($"{prog} {args} return error code {code}");
			}
		}

		/// <summary>
		/// Any nonzero exit code counts as failure.
		/// </summary>
		public static void RunAndThrowErrorOnNull(string prog, string args, string workingFolder = null) {
			RunAndThrowOnError(prog, args, workingFolder, ec => ec != 0);
		}
	}
}
