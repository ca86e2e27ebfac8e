// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class OUT_ExecuteSelfUpdate : OUT_Base
    {
    }
}
