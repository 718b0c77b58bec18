/*
 * Configures the list of PC addresses the reader may report to. The body is serverCount followed
 * by the ips bytes unchanged; serverCount is not checked against the ips length, and null ips
 * throws.
 */
using System;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 实现可上报PC机的IP列表配置
    /// </summary>
    public class PcIpsConfig_500 : BaseMessage
    {
        public PcIpsConfig_500(byte serverCount, byte[] ips)
        {
            if (ips == null)
                throw new ArgumentNullException();

            msgBody = new byte[1 + ips.Length];
            msgBody[0] = serverCount;
            Array.Copy(ips, 0, msgBody, 1, ips.Length);
        }

        public PcIpsConfig_500()
        {
        }
    }
}
