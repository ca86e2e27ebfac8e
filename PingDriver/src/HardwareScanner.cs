/*
 * Collects device hardware IDs and compatible IDs by running wmic over Win32_PnPEntity on a
 * background task, then passes that task to HardwareTree.Fill. The scan reads each Name=value
 * output line and sorts the values into two case-insensitive sets by name. A nonzero exit code
 * from wmic throws inside the task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DuProcess;
using Serilog;

namespace PingDriver
{
    /// <summary>
    /// Asks Windows for the IDs of every device through wmic, in the background, and fills HardwareTree.
    /// </summary>
    static class HardwareScanner
    {
        private const string Arguments = "path Win32_PnPEntity get HardwareID,CompatibleID /format:value";

        public static void StartScanner()
        {
            // StartScanner returns at once, and the task, carrying its result or its exception, is
            // handed over without being awaited.
            HardwareTree.Fill(Task.Factory.StartNew(Scan));
        }

        private static (HashSet<string>, HashSet<string>) Scan()
        {
            var hardwareIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var compatibleIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var lines = new List<string>();
            // Only standard output lines are kept; anything written to the error stream is
            // ignored.
            var exitCode = ProcessHelper.RunAndLog("wmic", Arguments, ".", line => { if (line != null) lines.Add(line); }, s => { });
            if (exitCode != 0)
            {
                throw new Exception($"Hardware scan failed: wmic {Arguments} returned {exitCode}");
            }

            // Lines without '=' are dropped, and splitting at the first '=' keeps any later '='
            // inside the value.
            foreach (var kv in lines.Select(it => it.Split(new[] { '=' }, 2)).Where(it => it.Length == 2))
            {
                var key = kv[0].Trim().ToUpperInvariant();
                // Keys other than the two ID names map to null and are skipped by the ?. call.
                var target = key == "HARDWAREID" ? hardwareIds : key == "COMPATIBLEID" ? compatibleIds : null;
                // Each value is a list such as {"PCI\VEN_8086&DEV_1237","PCI\VEN_8086"}
                target?.UnionWith(Regex.Matches(kv[1], "\"([^\"]*)\"").Select(m => m.Groups[1].Value));
            }

            Log.Information("Hardware scan found {count} hardware IDs", hardwareIds.Count);
            return (hardwareIds, compatibleIds);
        }
    }
}
