// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class OUT_CheckForAvailableBiosUpdate : OUT_Base
    {
        /// <summary>
        /// This value is most likely null when CheckForAvailableBiosUpdate() was called without a preceding GetListOfEvaluatedPackages().
        /// </summary>
        public string Version;
    }
}
