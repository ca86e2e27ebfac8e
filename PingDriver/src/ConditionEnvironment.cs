/*
 * Carries named lists of PCI IDs that conditions look up by list name.
 */
using System.Collections.Generic;

namespace PingDriver
{
    class ConditionEnvironment
    {
        public ConditionEnvironment(Dictionary<string, string[]> pciIdLists)
        {
            PciIdLists = pciIdLists;
        }

        public Dictionary<string, string[]> PciIdLists { get; }
    }
}
