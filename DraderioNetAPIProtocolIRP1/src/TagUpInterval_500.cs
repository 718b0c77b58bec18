/*
 * Configures the minimum interval for immediate tag reporting over TCP/IP with a three-byte body.
 * The reply is decoded into a type byte and a two-byte big-endian interval.
 */
using System;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 实现TCP/IP中及时上报标签数据最小间隔时间配置
    /// </summary>
    public class TagUpInterval_500 : BaseMessage
    {
        public TagUpInterval_500(byte infoType, byte[] infoParam)
        {
            // Only null is checked: infoParam needs at least two elements, and bytes past the
            // second are ignored.
            if (infoParam == null)
                throw new ArgumentNullException();

            msgBody = new byte[3];
            msgBody[0] = infoType;
            msgBody[1] = infoParam[0];
            msgBody[2] = infoParam[1];
        }

        public TagUpInterval_500()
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
            public ReceivedInfo(byte[] buff) : base(buff)
            {

            }

            public byte InfoType
            {
                get
                {
                    // Reads buff[0] directly, so the reply must not be empty.
                    return buff[0];
                }
            }

            public byte[] InfoParam
            {
                get
                {
                    // Always two bytes copied from positions 1 and 2; a reply shorter than three
                    // bytes makes the copy throw.
                    byte[] infoParam = new byte[2];
                    Array.Copy(buff, 1, infoParam, 0, infoParam.Length);
                    return infoParam;
                }
            }

            public int IntervalSecond 
            {
                get
                {
                    // A fresh copy is built by InfoParam on each call.
                    byte []infoParam = InfoParam;
                    // High byte first: 0x01,0x2C gives 1*256 + 44 = 300.
                    if (infoParam.Length == 2)
                        return infoParam[0] * 256 + infoParam[1];
                    else
                        return -1;
                }
            }
        }
    }
}
