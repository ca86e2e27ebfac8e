using System;

// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class IN_Base
    {
            public string Command;
            public Guid GUID = Guid.NewGuid();
    }
}
