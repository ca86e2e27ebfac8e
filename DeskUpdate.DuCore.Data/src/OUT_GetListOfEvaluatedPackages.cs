/*
 * Response of GetListOfEvaluatedPackages, requested with IncludeBiosUpdates set to true; same
 * shape as the available-packages list.
 */
using System.Collections.Generic;


// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class OUT_GetListOfEvaluatedPackages : OUT_Base
    {
        public List<OUT_Package> Packages;
    }
}
