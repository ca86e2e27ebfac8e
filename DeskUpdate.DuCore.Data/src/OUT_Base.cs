/*
 * Response header that every call checks: GUID must echo the request, and Error status throws.
 */
using System;

// ReSharper disable once CheckNamespace
namespace DeskUpdate.DuCore.Data
{
    public class OUT_Base
    {
        public Guid GUID;
        public OUT_Status Status;
        public int ErrorCode;
        public string ErrorReason;
    }
}
