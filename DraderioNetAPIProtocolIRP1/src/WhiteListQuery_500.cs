/*
 * Queries the whitelist. The request body is the caller's data array, and the nested ReceivedInfo
 * splits the reply into a flag byte, a two-byte count and an eight-byte content block.
 */
using System;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 白名单查询
    /// </summary>
    public class WhiteListQuery_500 : BaseMessage
    {
        public WhiteListQuery_500(byte[] data)
        {
            // Assigned as is, with no copy or null check.
            msgBody = data;
        }

        public WhiteListQuery_500()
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
                // Null when decoding yields no data.
                return buff != null ? new ReceivedInfo(buff) : null;
            }
        }

        /// <summary>
        /// 自定义设备返回报文格式
        /// </summary>
        new public class ReceivedInfo : Draderio.NetAPI.Core.ReceivedInfo
        {
            /// <summary>
            /// These fields keep the last parsed values, and each getter returns the old value (0
            /// or null) when buff is too short.
            /// </summary>
            private  byte flag;
            private  byte [] count = null;
            private  byte [] content = null;

            public ReceivedInfo(byte[] buff) : base(buff)
            {
                
            }

            public byte Flag
            {
                get
                {
                    // Reply byte 0.
                    if (buff != null && buff.Length >= 1)
                    {
                        flag = buff[0];
                    }
                    return flag;
                }
            }

            public byte[] Count
            {
                get 
                { 
                    // Bytes 1 and 2, available once the reply has at least three bytes.
                    if (buff != null && buff.Length >= 3)
                    {
                        count = new byte[2];
                        Array.Copy(buff, 1, count, 0, 2);
                    }
                    return count;
                }
            }

            public byte[] Content 
            {
                get 
	            { 
                    // Bytes 3 to 10; 11 bytes is the minimum reply, and anything beyond byte 10 is
                    // ignored.
                    if (buff != null && buff.Length >= 11)
                    {
                        content = new byte[8];
                        Array.Copy(buff , 3 , content , 0 , 8);
                    }    
                    return content;
	            }
            }
        }
    }
}
