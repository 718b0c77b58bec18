/*
 * Queries system information with a two-byte body of infoType and infoLength, and exposes the
 * whole decoded reply as QueryData.
 */
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 实现系统信息查询
    /// </summary>
    public class SysQuery_500 : BaseMessage
    {
        /// <summary>
        /// 构造函数，构造系统信息查询消息
        /// </summary>
        /// <param name="infoType">信息类别    04OR05（V3.0.0)</param>
        /// <param name="infoLength">信息长度</param>
        public SysQuery_500(byte infoType, byte infoLength)
        {
            // The body is always two bytes, whatever length is requested.
            msgBody = new byte[2];
            msgBody[0] = infoType;
            msgBody[1] = infoLength;
        }

        public SysQuery_500()
        {

        }

        /// <summary>
        /// 设备返回报文
        /// </summary>
        public ReceivedInfo ReceivedMessage
        {
            get
            {
                // Null from Decode.getRxMessageData makes ReceivedMessage null.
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
                    // Returns the base buff array itself with nothing stripped, so changes made by
                    // a caller show in later reads of this ReceivedInfo.
                    return buff;
                }
            }
        }
    }
}
