/*
 * Disables DHCP on the reader, sending the caller's network information array as the body
 * unchanged; a null array is rejected with ArgumentNullException.
 */
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 实现禁止 DHCP 功能消息
    /// </summary>
    public class DisableDhcp_500 : BaseMessage
    {
        public DisableDhcp_500(byte[] netInfo)
        {
            if (netInfo == null)
                throw new System.ArgumentNullException();

            msgBody = netInfo;
        }

        public DisableDhcp_500()
        {
        }
    }
}
