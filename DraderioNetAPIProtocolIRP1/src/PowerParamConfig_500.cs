/*
 * Configures real-time output power with a three-byte body and reads the reply through a nested
 * ReceivedInfo without its first byte.
 */
using System;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 实时输出功率大小配置消息
    /// </summary>
    public class PowerParamConfig_500 : BaseMessage
    {
        public PowerParamConfig_500(byte infoType, byte[] infoParam)
        {
            // Fixed length: infoType plus two parameter bytes.
            msgBody = new byte[3];
            msgBody[0] = infoType;
            // Takes the first two bytes of infoParam; null or a one-byte array leaves bytes 1 and
            // 2 at zero, so {0x01} gives infoType,00,00.
            if (infoParam != null && infoParam.Length >= 2)
            {
                Array.Copy(infoParam, 0, msgBody, 1, 2);
            }
        }

        public PowerParamConfig_500()
        {
        }

        /// <summary>
        /// 设备返回报文
        /// </summary>
        public ReceivedInfo ReceivedMessage
        {
            get
            {
                // Null when decoding yields no data, otherwise a new ReceivedInfo on each read.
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
                    // buff must hold at least one byte; reply 00 0A 0B gives 0A 0B.
                    byte[] query = new byte[buff.Length - 1];
                    System.Array.Copy(buff, 1, query, 0, query.Length);
                    return query;
                }
            }
        }
    }
}
