/*
 * Sends baseband working parameter configuration, using the caller's byte array directly as the
 * message body; a null array throws ArgumentNullException before any body is set.
 */
using System;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 发送基频工作参数配置
    /// </summary>
    public class FreqConfig_500 : BaseMessage
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="infoParam">工作参数</param>
        public FreqConfig_500(byte[] infoParam)
        {
            if (infoParam == null)
                throw new ArgumentNullException();

            msgBody = infoParam;
        }

        public FreqConfig_500()
        {

        }
    }
}
