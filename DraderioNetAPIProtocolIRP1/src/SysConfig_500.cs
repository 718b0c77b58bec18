/*
 * Configures system information with a body of infoType, infoLength, then pData. For example, type
 * 1, length 2 and pData {0x0A,0x0B} give 01 02 0A 0B.
 */
using System;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 实现系统信息配置
    /// </summary>
    public class SysConfig_500 : BaseMessage
    {
        /// <summary>
        /// 构造函数，构造系统信息配置消息
        /// </summary>
        /// <param name="infoType">信息类别</param>
        /// <param name="infoLength">信息长度</param>
        /// <param name="pData">信息内容</param>
        public SysConfig_500(byte infoType, byte infoLength, byte[] pData)
        {
            if (pData == null)
                throw new ArgumentNullException();

            msgBody = new byte[2 + pData.Length];
            msgBody[0] = infoType;
            // infoLength is written as given; nothing checks it against pData.Length.
            msgBody[1] = infoLength;
            Array.Copy(pData, 0, msgBody, 2, pData.Length);
        }

        public SysConfig_500()
        {
        }
    }
}
