using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 开启 DHCP 功能
    /// </summary>
    public class EnableDhcp_500 : BaseMessage
    {
        /// <summary>
        /// No body is sent.
        /// </summary>
        public EnableDhcp_500()
        {
        }
    }
}
