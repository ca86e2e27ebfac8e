/*
 * Request for DownloadAndInstallPackages: package strings plus a force flag, both passed through
 * unchanged.
 */
using System.Collections.Generic;


// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class IN_DownloadAndInstallPackages : IN_Base
    {
        public bool ForceInstallationWithoutChecking;
        public List<string> Packages;
    }
}
