/*
 * Configures the reader's TCP/IP client mode. The body is the type byte followed by the ports
 * bytes, and the nested ReceivedInfo reads the first reply byte as ReaderType.
 */
using System;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 实现TCP/IP客户端配置消息(V3.0.0)
    /// </summary>
    public class ServerClientConfig_500 : BaseMessage
    {
        public ServerClientConfig_500(byte type, byte [] ports)
        {
            // Null ports throws; an empty array gives a one-byte body.
            if (ports == null)
                throw new ArgumentNullException();

            // Type 1 with ports {0x17,0x70} gives body 01 17 70.
            msgBody = new byte[1 + ports.Length];
            msgBody[0] = type;
            Array.Copy(ports, 0, msgBody, 1, ports.Length);
        }

        public ServerClientConfig_500()
        {

        }

        /// <summary>
        /// 设备返回报文
        /// </summary>
        public ReceivedInfo ReceivedMessage
        {
            get
            {
                // Null when no reply data can be decoded.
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

            public byte ReaderType
            {
                get
                {
                    // Returns 0 for a null or empty buff instead of throwing.
                    if (buff != null && buff.Length > 0)
                        return buff[0];
                    else
                        return 0;
                }
            }
        }
    }
}
