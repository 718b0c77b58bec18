/*
 * Queries the PC address list the reader reports to. The nested ReceivedInfo reads the count from
 * the first reply byte and turns every following group of four bytes into a dotted address string.
 */
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 查询可上报PC机的IP列表
    /// </summary>
    public class PcIpsQuery_500 : BaseMessage
    {
        public PcIpsQuery_500()
        {
        }

        /// <summary>
        /// 设备返回报文
        /// </summary>
        public ReceivedInfo ReceivedMessage
        {
            get
            {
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
            /// Keeps the last value read, so an empty buff returns 0.
            /// </summary>
            private byte serverCount;
            /// <summary>
            /// Stays null until IpsInfo runs on a non-empty buff.
            /// </summary>
            private string[] ipsInfo = null;

            public ReceivedInfo(byte[] buff) : base(buff)
            {

            }

            public byte ServerCount
            {
                get
                {
                    if (buff.Length >= 1)
                    {
                        serverCount = buff[0];
                    }

                    return serverCount;
                }
            }

            public string[] IpsInfo
            {
                get
                {
                    if (buff.Length >= 1)
                    {
                        // Only whole four-byte groups count: a 10-byte buff gives (10 - 1) / 4 = 2
                        // addresses, and the trailing byte is ignored.
                        ipsInfo = new string[(buff.Length - 1) / 4];
                        for (int i = 0; i < ipsInfo.Length; i++)
                        {
                            ipsInfo[i] = buff[i * 4 + 1].ToString() + '.' + buff[i * 4 + 2].ToString() + '.' + buff[i * 4 + 3].ToString() + '.' + buff[i * 4 + 4].ToString();
                        }
                    }

                    return ipsInfo;
                }
            }
        }
    }
}
