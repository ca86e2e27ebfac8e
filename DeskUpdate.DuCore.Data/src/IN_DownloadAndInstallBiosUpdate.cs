// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class IN_DownloadAndInstallBiosUpdate : IN_Base
    {
    }
}
