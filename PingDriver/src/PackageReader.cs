/*
 * Starts reading every file at once and pairs each name with its pending read task. ToList forces
 * every read to begin now, and the list keeps input order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PingDriver
{
    static class PackageReader
    {

        public static List<(string file, Task<Package> package)> Read(IEnumerable<string> files)
            => (from file in files select (file, Package.ReadFile(file))).ToList();
    }
}
