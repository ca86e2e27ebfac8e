// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    /// <summary>
    /// Request for InitiateSystemShutdown; the fields copy its reboot flag, message and timeout
    /// unchanged.
    /// </summary>
    public class IN_InitiateSystemShutdown : IN_Base
    {
        public bool Reboot;
        public string ShutdownMessage;
        public int Timeout;
    }
}
