/*
 * Whitelist setting message whose body is the single setType byte.
 */
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 白名单设置
    /// </summary>
    public class WhiteList_500 : BaseMessage
    {
        public WhiteList_500(byte setType)
        {
            msgBody = new byte[] { setType };
        }

        public WhiteList_500()
        {
        }
    }
}
