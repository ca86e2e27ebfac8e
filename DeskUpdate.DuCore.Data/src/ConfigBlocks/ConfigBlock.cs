/*
 * Settings returned by GetConfigBlock: a server URI plus system restore and web update flags.
 */
using DeskUpdate.DuCore.Data.AutoUpdateCheckSettings;

namespace DeskUpdate.DuCore.Data.ConfigBlocks
{
    public class ConfigBlock
    {
        public string GarreriaDeskUpdateServerUri { get; set; }
        public bool SystemRestore { get; set; }
        public bool WebUpdateAllowed { get; set; }
    }
}
