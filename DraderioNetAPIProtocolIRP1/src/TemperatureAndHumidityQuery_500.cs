/*
 * Queries temperature or humidity with a one-byte body and decodes the reply. QueryData drops the
 * first byte, and two helpers turn the next byte into text with a fixed offset.
 */
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 温湿度查询消息
    /// </summary>
    public class TemperatureAndHumidityQuery_500 : BaseMessage
    {
        public TemperatureAndHumidityQuery_500(byte infoType)
        {
            msgBody = new byte[] { infoType};
        }

        public TemperatureAndHumidityQuery_500()
        {
        }

        /// <summary>
        /// 设备返回报文
        /// </summary>
        public ReceivedInfo ReceivedMessage
        {
            get
            {
                // Null when decoding gives nothing.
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
                    // Makes a new copy on every access; the helpers below call it up to three
                    // times.
                    byte[] query = new byte[buff.Length - 1];
                    System.Array.Copy(buff, 1, query, 0, query.Length);
                    return query;
                }
            }

            public string ToTemperatureString()
            {
                string value = "";

                // Returns an empty string when the reply has only its first byte.
                if (QueryData != null && QueryData.Length > 0)
                {
                    // Offset of 40: raw 65 gives "25℃", and raw 30 gives "-10℃".
                    value = (QueryData[0] - 40) + "℃";
                }

                return value;
            }

            public string ToHumidityString()
            {
                string value = "";

                if (QueryData != null && QueryData.Length > 0)
                {
                    // Reads the same byte with an offset of 10: raw 55 gives "45%".
                    value = (QueryData[0] - 10) + "%";
                }

                return value;
            }
        }
    }
}
