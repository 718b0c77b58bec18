/*
 * Builds a serial baud rate configuration message whose body is the single infoType byte passed
 * in; the parameterless constructor leaves the body unset.
 */
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 实现串口波特率配置
    /// </summary>
    public class BaudRateMode_500 : BaseMessage
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="infoType"></param>
        public BaudRateMode_500(byte infoType)
        {
            msgBody = new byte[] { infoType};
        }

        public BaudRateMode_500()
        {

        }
    }
}
