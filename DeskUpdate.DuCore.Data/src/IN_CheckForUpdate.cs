// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class IN_CheckForUpdate : IN_Base
    {
        public INOUT_Module Module;
        public string CurrentVersion;
    }
}
