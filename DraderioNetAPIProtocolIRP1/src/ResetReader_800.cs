/*
 * Reader restart message with no body; its constructor sets isReturn to false.
 */
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1 {
    /// <summary>
    /// 实现设备重启
    /// </summary>
    public class ResetReader_800 : BaseMessage {
        public ResetReader_800() {
            isReturn = false;
        }
    }
}
