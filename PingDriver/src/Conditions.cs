using System;
using System.IO;
using System.Linq;
using DuProcess;

namespace PingDriver
{
    /// <summary>
    /// The conditions of a package description; SimpleCondition calls the public bool methods by name.
    /// </summary>
    class Conditions
    {
        private readonly ConditionEnvironment _environment;

        public Conditions(ConditionEnvironment environment)
        {
            _environment = environment;
        }

        public bool PciId(string list)
        {
            return _environment.PciIdLists[list].Any(HardwareTree.Contains);
        }

        public bool Os(string name)
        {
            return OSInfo.OSInfoData.OS == name;
        }

        public bool FileExists(string path)
        {
            return File.Exists(Environment.ExpandEnvironmentVariables(path));
        }
    }
}
