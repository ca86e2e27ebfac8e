// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class IN_BreakDownloadAndInstall : IN_Base
    {
        public string Reason;
    }
}
