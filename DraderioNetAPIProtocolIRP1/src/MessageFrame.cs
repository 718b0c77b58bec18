using System;
namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// Shared frame fields for outgoing commands and incoming replies: a two-byte length, the
    /// command type, an optional body and a two-byte CRC.
    /// </summary>
    public abstract class MessageFrame
    {
        /// <summary>
        /// 命令集类型
        /// </summary>
        protected UInt32 msgType;

        /// <summary>
        /// 可变长度的参数
        /// </summary>
        protected byte[] g = null;

        /// <summary>
        /// 消息长度 2个Byte
        /// </summary>
        protected byte[] msgLen = new byte[2];

        /// <summary>
        /// 消息内容 
        /// </summary>
        protected byte[] msgBody = null;

        /// <summary>
        /// 消息校验码 2个Byte
        /// </summary>
        protected byte[] crc = new byte[2];

        protected static double step = 0;
        protected static double ini_value = 0;

        /// <summary>
        /// Protected so that only derived message types can be created.
        /// </summary>
        protected MessageFrame()
        {
        }
    }
}
