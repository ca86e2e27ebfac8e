using System.Collections.Generic;


// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class IN_EnvironmentCheck : IN_Base
    {
        public List<IN_EnvironmentItem> Items;
    }
}
