// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class OUT_GetBiosUpdateProgressInformation : OUT_Base
    {
        public int PercentComplete;
    }
}
