/*
 * Buzzer control message: the body is just the one infoType byte, and the empty constructor sets
 * no body.
 */
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 蜂鸣器控制
    /// </summary>
    public class Buzzer_500 : BaseMessage
    {
        public Buzzer_500(byte infoType)
        {
            msgBody = new byte[] { infoType };
        }

        public Buzzer_500()
        {
        }
    }
}
