/*
 * Downloads a whitelist; the caller's data array is used as the body directly, without copying or
 * checks.
 */
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 白名单下载
    /// </summary>
    public class WhiteListDownLoad_500 : BaseMessage
    {
        public WhiteListDownLoad_500(byte[] data)
        {
            msgBody = data;
        }

        public WhiteListDownLoad_500()
        {
        }
    }
}
