/*
 * Reads the product version stamped on the file of the assembly that holds this helper.
 */
using System.Diagnostics;

namespace DeskUpdate.UI.Helper
{
    public static class AssemblyHelper
    {
        public static string GetProductVersion()
        {
            return FileVersionInfo.GetVersionInfo(typeof(AssemblyHelper).Assembly.Location).ProductVersion;
        }
    }
}
