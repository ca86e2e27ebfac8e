// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class OUT_DownloadAndInstallPackages : OUT_Base
    {
    }
}
