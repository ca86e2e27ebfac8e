// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class IN_InitislizeInstance : IN_Base
    {
        /// <summary>
        ///     Defines the usage of the DuCore library. This enables DuCore to load smaller parts (DuManager) possibly speeding up
        ///     processes or preventing "failed to load" exceptions in exotic cases (like a file checksum check error).
        /// </summary>
        public IntendedCoreUsage IntendedCoreUsage { get; set; }
    }
}
