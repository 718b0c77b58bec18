/*
 * Restores reader parameters to factory defaults; the message carries no body.
 */
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 读写器参数恢复出厂配置
    /// </summary>
    public class ResetToFactoryDefault_500 : BaseMessage
    {
        public ResetToFactoryDefault_500()
        {

        }
    }
}
