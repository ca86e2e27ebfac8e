/*
 * Reads OS information from OSInfo, which Program queries at startup, and wraps it in a reply. Any
 * failure is rethrown as FailedToReadOsInfo carrying the original message.
 */
using System;
using DuProcess;

namespace PingDriver
{
    class GetCurrentProductId
    {
        public Response Run()
        {
            try
            {
                var info = OSInfo.OSInfoData;
                return new GetCurrentProductIdResponse(info);
            }
            catch (Exception e)
            {
                throw new PingErrorException(ErrorCode.FailedToReadOsInfo,
                    $"Failed to read OS info: {e.Message}");
            }
        }
    }
}
