using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;

namespace DeskUpdate.Tests
{
    /// <summary>
    /// The built PING core, started as a user starts it: requests go to its standard input and
    /// each answer is read up to the line .EOT.
    /// </summary>
    public sealed class PingCoreProcess : IDisposable
    {
        private readonly Process _process;

        public PingCoreProcess(IDictionary<string, string> environment = null, string programFolder = null)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(programFolder ?? AppContext.BaseDirectory, "PingDriver.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            // The stand-ins of the Windows programs, where the PING core looks for them.
            var stubs = typeof(PingCoreProcess).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(it => it.Key == "StubsBin").Value;
            start.Environment["PATH"] = stubs + Path.PathSeparator + start.Environment["PATH"];
            start.Environment["LD_LIBRARY_PATH"] = stubs;
            foreach (var kv in environment ?? new Dictionary<string, string>())
            {
                start.Environment[kv.Key] = kv.Value;
            }
            _process = Process.Start(start);
            _process.ErrorDataReceived += (sender, e) => { };
            _process.BeginErrorReadLine();
        }

        public JObject Send(object request)
        {
            _process.StandardInput.WriteLine(JObject.FromObject(request).ToString());
            _process.StandardInput.WriteLine(".EOT");
            _process.StandardInput.Flush();

            var answer = new StringBuilder();
            string line;
            while ((line = _process.StandardOutput.ReadLine()) != ".EOT")
            {
                answer.AppendLine(line ?? throw new EndOfStreamException("The PING core ended without an answer"));
            }
            return JObject.Parse(answer.ToString());
        }

        public JObject WaitForInstall()
        {
            var deadline = DateTime.Now.AddSeconds(60);
            while (true)
            {
                var progress = Send(new { GUID = "progress", Command = "GetProgressInformation" });
                if ((string)progress["Status"] != "Running" || DateTime.Now > deadline)
                {
                    // The answer is written while the install may still change it: read the ended state once more.
                    return Send(new { GUID = "progress", Command = "GetProgressInformation" });
                }
                System.Threading.Thread.Sleep(100);
            }
        }

        public void Dispose()
        {
            _process.StandardInput.Close();
            if (!_process.WaitForExit(10000))
            {
                _process.Kill();
            }
            _process.Dispose();
        }
    }
}
