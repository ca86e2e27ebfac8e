// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class IN_CleanUpTemporaryFiles : IN_Base
    {
    }
}
