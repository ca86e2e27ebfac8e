// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class OUT_CheckForUpdate : OUT_Base
    {
        // __force_export__
        public OUT_Module Module;
    }
}
