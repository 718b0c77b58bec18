/*
 * Configures the reader's work mode with a two-byte body of infoType and infoParameter. The device
 * reply, minus its first byte, comes back through the nested ReceivedInfo.
 */
using System;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 实现工作模式配置
    /// </summary>
    public class WorkModeSet_500 : BaseMessage
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="infoType">配置信息</param>
        /// <param name="infoParameter">信息参数</param>
        public WorkModeSet_500(byte infoType, byte infoParameter)
        {
            // For example, (0x02, 0x01) sends body 02 01.
            msgBody = new byte[] { infoType, infoParameter };
        }

        public WorkModeSet_500()
        {

        }

        /// <summary>
        /// 设备返回报文
        /// </summary>
        public ReceivedInfo ReceivedMessage
        {
            get
            {
                // Null from Decode.getRxMessageData makes ReceivedMessage null; otherwise a new
                // ReceivedInfo is built on every read.
                byte[] buff = Decode.getRxMessageData(rxData);
                return buff != null ? new ReceivedInfo(buff) : null;
            }
        }

        /// <summary>
        /// 自定义设备返回报文格式
        /// </summary>
        new public class ReceivedInfo : Draderio.NetAPI.Core.ReceivedInfo
        {
            /// <summary>
            /// The decoded reply goes to the base constructor and is read back below as buff.
            /// </summary>
            public ReceivedInfo(byte[] buff) : base(buff)
            {

            }

            public byte[] QueryData
            {
                get
                {
                    // Needs a non-empty buff; a one-byte reply gives an empty array.
                    byte[] query = new byte[buff.Length - 1];
                    Array.Copy(buff, 1, query, 0, query.Length);
                    return query;
                }
            }
        }
    }
}
