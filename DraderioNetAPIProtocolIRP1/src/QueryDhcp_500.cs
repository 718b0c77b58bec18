/*
 * Asks whether the reader uses DHCP; the nested ReceivedInfo exposes the first reply byte as
 * InfoParam.
 */
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 查询是否采用 DHCP 工作方式
    /// </summary>
    public class QueryDhcp_500 : BaseMessage
    {
        public QueryDhcp_500()
        {
        }

        /// <summary>
        /// 设备返回报文
        /// </summary>
        public ReceivedInfo ReceivedMessage
        {
            get
            {
                // ReceivedMessage is null if Decode.getRxMessageData returns null; otherwise it is
                // rebuilt on each read.
                byte[] buff = Decode.getRxMessageData(rxData);
                return buff != null ? new ReceivedInfo(buff) : null;
            }
        }

        /// <summary>
        /// 自定义设备返回报文格式
        /// </summary>
        new public class ReceivedInfo : Draderio.NetAPI.Core.ReceivedInfo
        {
            /// <summary>
            /// Cached from the last read, so it stays 0 when buff is empty.
            /// </summary>
            private byte infoParam;

            public ReceivedInfo(byte[] buff) : base(buff)
            {

            }

            public byte InfoParam
            {
                get 
                {
                    // Only the first byte is read; anything after it is ignored.
                    if (buff.Length >= 1)
                    {
                        infoParam = buff[0];
                    }
                    return infoParam;
                }
            }
        } 
    }
}
