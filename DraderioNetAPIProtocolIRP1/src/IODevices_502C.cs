/*
 * Same two-byte I/O control message as IODevices_500, infoType followed by infoParameter, with a
 * reply reader that drops the leading byte.
 */
using System;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    public class IODevices_502C : BaseMessage
    {
        public IODevices_502C(byte infoType, byte infoParameter)
        {
            msgBody = new byte[] { infoType, infoParameter };
        }

        public IODevices_502C()
        {
        }

        /// <summary>
        /// 设备返回报文
        /// </summary>
        public ReceivedInfo ReceivedMessage
        {
            get
            {
                // ReceivedMessage is null when Decode.getRxMessageData returns null.
                byte[] buff = Decode.getRxMessageData(rxData);
                return buff != null ? new ReceivedInfo(buff) : null;
            }
        }

        /// <summary>
        /// 自定义设备返回报文格式
        /// </summary>
        new public class ReceivedInfo : Draderio.NetAPI.Core.ReceivedInfo
        {
            public ReceivedInfo(byte[] buff)
                : base(buff)
            {

            }

            public byte[] QueryData
            {
                get
                {
                    // Requires a non-empty buff; reply 00 01 02 gives QueryData 01 02.
                    byte[] query = new byte[buff.Length - 1];
                    Array.Copy(buff, 1, query, 0, query.Length);
                    return query;
                }
            }
        }
    }
}
