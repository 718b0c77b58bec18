/*
 * Sets the interval at which the reader sends tags automatically, using a fixed three-byte body,
 * and parses the reply by stripping its first byte.
 */
using System;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 读写器自动发送标签的时间间隔消息
    /// </summary>
    public class DataSentTime_500 : BaseMessage
    {
        public DataSentTime_500(byte infoType, byte[] infoParameter)
        {
            // The body is always three bytes: infoType followed by two parameter bytes.
            msgBody = new byte[3];
            msgBody[0] = infoType;
            // Only the first two bytes of infoParameter are used, so {0x00,0x0A,0xFF} gives
            // infoType,00,0A; null or shorter input leaves bytes 1 and 2 as zero.
            if (infoParameter != null && infoParameter.Length >= 2)
            {
                Array.Copy(infoParameter, 0, msgBody, 1, 2);
            }
        }

        public DataSentTime_500()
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
        new public  class ReceivedInfo : Draderio.NetAPI.Core.ReceivedInfo
        {
            public ReceivedInfo(byte[] buff) : base(buff)
            {

            }

            public byte[] QueryData
            {
                get
                {
                    // Reply minus its first byte; buff must not be empty.
                    byte[] query = new byte[buff.Length - 1];
                    Array.Copy(buff, 1, query, 0, query.Length);
                    return query;
                }
            }
        }
    }
}
