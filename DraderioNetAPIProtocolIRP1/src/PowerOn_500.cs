namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 实现打开设备
    /// </summary>
    internal class PowerOn_500 : BaseMessage
    {
        /// <summary>
        /// 构造函数，构造打开设备信息
        /// </summary>
        /// <param name="antenna">天线</param>
        public PowerOn_500(byte antenna)
        {
            // One-byte body holding the antenna value.
            msgBody = new byte[] { antenna };
        }

        /// <summary>
        /// Sends no body.
        /// </summary>
        public PowerOn_500()
        {
        }
    }
}
