// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class IN_CheckForAvailableBiosUpdate : IN_Base
    {
    }
}
