using System.Collections.Generic;


// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class IN_DownloadFiles : IN_Base
    {
        public List<IN_File> Files;
    }
}
