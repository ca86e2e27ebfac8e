// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class OUT_CleanUpTemporaryFiles : OUT_Base
    {
    }
}
