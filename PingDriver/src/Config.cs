/*
 * Holds driver settings with built-in defaults and overrides them from a flat JSON object of
 * string values. Only the exact lowercase keys loglevel and usecompatibleids are read; any other
 * keys are ignored.
 */
using System.Collections.Generic;
using System.IO;
using DuProcess;
using Newtonsoft.Json;

namespace PingDriver
{
    static class Config
    {

        public static void UpdateFromJsonFile(string fileName)
        {
            var config = File.ReadAllText(fileName);
            var keys = JsonConvert.DeserializeObject<Dictionary<string, string>>(config);

            if (keys.ContainsKey("loglevel"))
                LogLevel = keys["loglevel"];

            if (keys.ContainsKey("usecompatibleids"))
                UseCompatibleIds = Tools.ToBool(keys["usecompatibleids"]);
        }

        public static string LogLevel { get; set; } = "Information";
        public static bool UseCompatibleIds { get; set; } = false;
    }
}
