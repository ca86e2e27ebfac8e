// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class OUT_DownloadAndInstallBiosUpdate : OUT_Base
    {
    }
}
