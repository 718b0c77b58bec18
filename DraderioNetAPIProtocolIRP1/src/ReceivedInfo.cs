namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// IRP1的IMessageNotification类型的父类
    /// </summary>
    public abstract class ReceivedInfo
    {
        /// <summary>
        /// 初始化对象
        /// </summary>
        /// <param name="buff"></param>
        public ReceivedInfo(byte[] buff)
        {
            messageData = Decode.getRxMessageData(buff);
        }

        protected byte[] messageData;

        /// <summary>
        /// 只读属性
        /// </summary>
        public byte[] MessageData
        {
            get { return messageData; }
        }

    }
}
