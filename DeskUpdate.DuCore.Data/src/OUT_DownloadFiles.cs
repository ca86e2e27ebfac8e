// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class OUT_DownloadFiles : OUT_Base
    {
    }
}
