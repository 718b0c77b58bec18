/*
 * Puts WC3-type readers into Wiegand driving mode with a two-byte body, infoType then infoParam,
 * and reads the reply without its first byte.
 */
using System;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 巴西的WC3类型读写器进入Wiegand驱动方式
    /// </summary>
    public class WiegandMode_500 : BaseMessage
    {
        public WiegandMode_500(byte infoType, byte infoParam)
        {
            msgBody = new byte[] { infoType, infoParam };
        }

        public WiegandMode_500()
        {
        }

        /// <summary>
        /// 设备返回报文
        /// </summary>
        public ReceivedInfo ReceivedMessage
        {
            get
            {
                // Decodes on each read; null when there is no data.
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
            /// The decoded reply goes to the base constructor and is read back below as buff.
            /// </summary>
            public ReceivedInfo(byte[] buff) : base(buff)
            {

            }

            public byte[] QueryData
            {
                get
                {
                    // buff must hold at least one byte; reply 00 01 gives QueryData 01.
                    byte[] query = new byte[buff.Length - 1];
                    Array.Copy(buff, 1, query, 0, query.Length);
                    return query;
                }
            }
        }
    }
}
