/*
 * Dispatches a method by name: a static list holds the method factories sorted by Name, and
 * Execute picks the one whose name matches, builds an instance from the folder and arguments, and
 * runs it, returning its reboot flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DuMethods
{
    public static class PingMethods
    {
        private static readonly List<IMethod> Methods =
            new List<IMethod>
            {
                new Methods.ApplicationFactory(),
                new Methods.CopyDataFactory(),
                new Methods.DriverFactory(),
                new Methods.InstallMsiFactory(),
                new Methods.MergeIniFileFactory(),
                new Methods.RegeditFactory(),
                new Methods.SetIniFileFactory(),
                new Methods.XmlMergeFactory(),
                new Methods.XmlWriteFactory()
            }
            .OrderBy(it => it.Name)
            .ToList(); // Define them here

        public static RebootFlags Execute(string name, string folder, Dictionary<string, string> arguments)
        {
            // Matching ignores case, so "regedit" finds the RegEdit factory; SingleOrDefault would
            // throw if two names matched.
            var method = Methods.SingleOrDefault(it => string.Compare(it.Name, name, StringComparison.InvariantCultureIgnoreCase) == 0);
            if (method == null)
            {
                throw new Exception("No such method {0}".FormatWith(name));
            }

            // GetInstance may add default values into the arguments dictionary before Run is
            // called.
            return method.GetInstance(folder, arguments).Run();
        }
    }
}
