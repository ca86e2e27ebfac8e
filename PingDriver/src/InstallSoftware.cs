/*
 * Handles the InstallSoftware command by passing the requests and the reboot flag to
 * SoftwareInstaller.Start, then returning an Accepted reply with no payload. An exception from
 * Start propagates to Program, which reports it as an error.
 */
namespace PingDriver
{
    class InstallSoftware
    {
        private readonly InstallRequest[] _requests;
        private readonly bool _continueAfterReboot;

        public InstallSoftware(InstallRequest[] requests, bool continueAfterReboot)
        {
            _requests = requests;
            _continueAfterReboot = continueAfterReboot;
        }

        public Response Run()
        {

            new SoftwareInstaller().Start(_requests, _continueAfterReboot);

            return new InstallSoftwareResponse();
        }
    }

    class InstallSoftwareResponse : Response
    {
        public InstallSoftwareResponse() : base("Accepted")
        {
        }
    }
}
