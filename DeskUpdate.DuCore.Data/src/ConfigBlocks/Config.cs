/*
 * Response of GetConfigBlock; only its ConfigBlock part reaches the caller.
 */
namespace DeskUpdate.DuCore.Data.ConfigBlocks
{
    public class Config : OUT_Base
    {
        // __force_export__
        public ConfigBlock ConfigBlock { get; set; }
    }
}
