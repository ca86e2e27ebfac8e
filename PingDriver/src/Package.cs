/*
 * Builds an immutable package from a JSON description file. It holds the version numbers, reboot
 * flags and PCI ID lists, plus install-check and applicability conditions as tasks returned by
 * ConditionParser. Subpackages are sorted by Order. RemoveFirstSubpackage returns a copy without
 * the lowest-ordered subpackage and shares every other member, so repeated calls step through the
 * subpackages in order. ReadFile reads the file asynchronously and wraps every error that is not
 * already a PingErrorException in FailedToReadPackageDescriptionError.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace PingDriver
{
    internal class Package
    {
        public Package(string fileName, PackageData data)
        {
            Major = data.Major;
            Minor = data.Minor;
            InstallCheck = ConditionParser.Parse(data.InstallCheck);
            Condition = ConditionParser.Parse(data.Condition);
            // OrderBy is a stable sort, so subpackages with equal Order keep their order in the
            // file.
            Subpackages = (from it in data.SubPackages select new Subpackage(it)).OrderBy(it => it.Order).ToArray();
            FileName = fileName;
            PciIdLists = data.PciIdLists;

            RebootAfter = data.RebootAfter;
            RebootBefore = data.RebootBefore;
        }

        private Package(Package p)
        {
            // Skip(1) on an empty array gives an empty array, so calling this with no subpackages
            // left does not throw.
            Subpackages = p.Subpackages.Skip(1).ToArray();
            Condition = p.Condition;
            FileName = p.FileName;
            InstallCheck = p.InstallCheck;
            Major = p.Major;
            Minor = p.Minor;
            RebootAfter = p.RebootAfter;
            RebootBefore = p.RebootBefore;
            // The same dictionary reference is assigned, so the copy and the original share one
            // PciIdLists.
            PciIdLists = p.PciIdLists;
        }

        public static Package RemoveFirstSubpackage(Package p)
        {
            return new Package(p);
        }

        public Subpackage[] Subpackages { get; }
        public string FileName { get; }
        public Task<Condition> InstallCheck { get; }
        public Task<Condition> Condition { get; }
        public int Minor { get; }
        public int Major { get; }
        [JsonConverter(typeof(MyBooleanConverter))]
        public bool RebootAfter { get; }

        [JsonConverter(typeof(MyBooleanConverter))]
        public bool RebootBefore { get; }

        public Dictionary<string, string[]> PciIdLists { get; set; }

        public static async Task<Package> ReadFile(string fileName)
        {
            try
            {
                var content = await File.ReadAllTextAsync(fileName);
                var data = JsonConvert.DeserializeObject<PackageData>(content);
                var package = new Package(fileName, data);
                return package;
            }
            catch(Exception e) when (e is PingErrorException)
            {
                throw;
            }
            catch(Exception e)
            {
                throw new FailedToReadPackageDescriptionError(e);
            }
        }
    }
}
