// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class IN_GetConfigBlock : IN_Base
    {
        // __not_used__ = Required for internal communication
        public string BlockName;
    }
}
