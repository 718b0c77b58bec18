/*
 * Queries the TCP/IP reporting server; the nested ReceivedInfo splits the reply into a status byte
 * and the bytes after it.
 */
using System;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 查询TCP/IP网络上报服务器IP(V3.0.0)
    /// </summary>
    public class ServerClientQuery_500 : BaseMessage
    {
        public ServerClientQuery_500()
        {

        }

        /// <summary>
        /// 设备返回报文
        /// </summary>
        public ReceivedInfo ReceivedMessage
        {
            get
            {
                // Each read builds a fresh ReceivedInfo, or returns null.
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
            /// Holds the last Info result; stays null until a reply longer than one byte is read.
            /// </summary>
            private byte[] info = null;

            public ReceivedInfo(byte[] buff) : base(buff)
            {

            }

            public byte TcpIpStatus
            {
                get
                {
                    // Falls back to 0 for a null or empty buff.
                    byte status = 0x00;
                    if (buff != null && buff.Length > 0)
                        status = buff[0];

                    return status;
                }
            }

            public byte[] Info
            {
                get
                {
                    // A one-byte reply leaves Info at its previous value, null at first; for reply
                    // 01 C0 A8 00 01, Info is C0 A8 00 01.
                    if (buff.Length > 1)
                    {
                        info = new byte[buff.Length - 1];
                        Array.Copy(buff, 1, info, 0, info.Length);
                    }

                    return info;
                }
            }
        }
    }
}
