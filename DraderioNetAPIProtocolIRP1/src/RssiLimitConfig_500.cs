/*
 * Sets the signal strength threshold for reading tags with a three-byte body and reads the reply
 * without its first byte.
 */
using System;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 读标签场强门限消息
    /// </summary>
    public class RssiLimitConfig_500 : BaseMessage
    {
        public RssiLimitConfig_500(byte infoType, byte[] infoParameter)
        {
            msgBody = new byte[3];
            msgBody[0] = infoType;
            // Requires exactly two bytes: {0x00,0x50} gives infoType,00,50, while {0x00,0x50,0x01}
            // gives infoType,00,00.
            if (infoParameter != null && infoParameter.Length == 2)
            {
                Array.Copy(infoParameter, 0, msgBody, 1, 2);
            }
        }

        public RssiLimitConfig_500()
        {
        }

        /// <summary>
        /// 设备返回报文
        /// </summary>
        public ReceivedInfo ReceivedMessage
        {
            get
            {
                // ReceivedMessage is null when decoding yields null.
                byte[] buff = Decode.getRxMessageData(rxData);
                return buff != null ? new ReceivedInfo(buff) : null;
            }
        }

        /// <summary>
        /// 自定义设备返回报文格式
        /// </summary>
        new public class ReceivedInfo : Draderio.NetAPI.Core.ReceivedInfo
        {
            public ReceivedInfo(byte[] buff) : base(buff)
            {

            }

            public byte[] QueryData
            {
                get
                {
                    // buff must not be empty; reply 01 00 50 gives 00 50.
                    byte[] query = new byte[buff.Length - 1];
                    Array.Copy(buff, 1, query, 0, query.Length);
                    return query;
                }
            }
        }
    }
}
