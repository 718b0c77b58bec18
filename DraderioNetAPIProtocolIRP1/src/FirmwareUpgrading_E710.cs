/*
 * Builds one E710 firmware download packet from four big-endian bytes of the packet index followed
 * by the data bytes. For example, index 1 with 128 data bytes gives a 132-byte body starting 00 00
 * 00 01.
 */
using System;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 实现E710固件下载
    /// </summary>
    public class FirmwareUpgrading_E710 : BaseMessage
    {
        /// <summary>
        /// 构造函数 构造E710文件下载消息
        /// </summary>
        /// <param name="ptr">文件索引</param>
        /// <param name="data">文件内容</param>
        public FirmwareUpgrading_E710(int ptr, byte[] data)
        {
            msgBody = new byte[4 + data.Length];
            msgBody[0] = (byte)((ptr >> 24) & 0xff);
            msgBody[1] = (byte)((ptr >> 16) & 0xff);
            msgBody[2] = (byte)((ptr >> 8) & 0xff);
            msgBody[3] = (byte)(ptr & 0xff);
            Array.Copy(data, 0, msgBody, 4, data.Length);
        }
    }
}
