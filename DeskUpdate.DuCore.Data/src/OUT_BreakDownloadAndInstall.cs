// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class OUT_BreakDownloadAndInstall : OUT_Base
    {
    }
}
