// ReSharper disable once CheckNamespace

namespace DeskUpdate.DuCore.Data
{
    public class OUT_SetCommunicationMode : OUT_Base
    {
    }
}
