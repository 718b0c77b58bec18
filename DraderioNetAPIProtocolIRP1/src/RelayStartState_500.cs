/*
 * Relay setting command with a four-byte body and a reply reader that strips the first byte.
 */
using System;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 读写器继电器设置命令
    /// </summary>
    public class RelayStartState_500 : BaseMessage
    {
        public RelayStartState_500(byte infoType, byte infoParameter)
        {
            // Four bytes although only two are filled: infoType, infoParameter, then two zero
            // bytes, so (1, 2) gives 01 02 00 00.
            msgBody = new byte[4];
            msgBody[0] = infoType;
            msgBody[1] = infoParameter;
         }

        public RelayStartState_500()
        {
        }

        /// <summary>
        /// 设备返回报文
        /// </summary>
        public ReceivedInfo ReceivedMessage
        {
            get
            {
                // Null if nothing can be extracted from rxData.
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
                    // Copy of the reply from the second byte on; buff must hold at least one byte.
                    byte[] query = new byte[buff.Length - 1];
                    Array.Copy(buff, 1, query, 0, query.Length);
                    return query;
                }
            }
        }
    }
}
