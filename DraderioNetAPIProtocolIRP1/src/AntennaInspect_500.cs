/*
 * Wraps a reader-initiated antenna inspection message and exposes the reply through a nested
 * ReceivedInfo that strips the leading byte. ReceivedMessage decodes rxData on every read, so it
 * reflects whatever the base class holds at that moment.
 */
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 读写器主动发送的天线检测信息
    /// </summary>
    public class AntennaInspect_500 : BaseMessage
    {
        /// <summary>
        /// 设备返回报文
        /// </summary>
        public ReceivedInfo ReceivedMessage
        {
            get
            {
                // Decode.getRxMessageData may yield null, in which case no ReceivedInfo is built.
                byte[] buff = Decode.getRxMessageData(rxData);
                return buff != null ? new ReceivedInfo(buff) : null;
            }
        }

        public AntennaInspect_500()
        {
        }

        /// <summary>
        /// 自定义设备返回报文格式
        /// </summary>
        public new class ReceivedInfo : Draderio.NetAPI.Core.ReceivedInfo
        {
            public ReceivedInfo(byte[] buff) : base(buff)
            {

            }

            public byte[] QueryData
            {
                get
                {
                    // Assumes buff holds at least one byte; for a 5-byte buff the result is bytes
                    // 1 to 4.
                    byte[] query = new byte[buff.Length - 1];
                    System.Array.Copy(buff, 1, query, 0, query.Length);
                    return query;
                }
            }
        }
    }
}
