using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PingDriver
{
    /// <summary>
    /// The hardware IDs of this machine's devices, and their compatible IDs, as HardwareScanner finds them.
    /// </summary>
    static class HardwareTree
    {
        private static bool _useCompatibleIds;
        private static Task<(HashSet<string> HardwareIds, HashSet<string> CompatibleIds)> _ids;

        public static void Initialize(bool useCompatibleIds)
        {
            _useCompatibleIds = useCompatibleIds;
        }

        public static void Fill(Task<(HashSet<string> HardwareIds, HashSet<string> CompatibleIds)> ids)
        {
            _ids = ids;
        }

        public static bool Contains(string id)
        {
            // Waits for the scan; a failed scan throws its own error here.
            var ids = _ids.GetAwaiter().GetResult();
            return ids.HardwareIds.Contains(id) || (_useCompatibleIds && ids.CompatibleIds.Contains(id));
        }
    }
}
