/*
 * Process-wide flag that the CancelInstallSoftware command sets to true.
 */
namespace PingDriver
{
    static class CancelFlag
    {
        public static bool Canceled = false;
    }
}
