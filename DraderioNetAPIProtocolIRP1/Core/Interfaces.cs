using System.Collections.Generic;

namespace Draderio.NetAPI.Core
{
    /// <summary>
    /// 协议名称；BaseReader 据此找到协议的 Decode 类
    /// </summary>
    public enum RFIDProtocol
    {
        IRP1
    }

    public delegate void MessageNotificationReceivedHandle(BaseReader reader, IMessageNotification msg);

    /// <summary>
    /// 发送给读写器的命令
    /// </summary>
    public interface IMessage
    {
        void TrigerOnExecuting(object obj);
        void TrigerOnExecuted(object obj);
        bool IsReturn { get; set; }
        int Timeout { get; set; }
        byte[] TransmitterData { get; set; }
        string PortType { get; set; }
    }

    /// <summary>
    /// 读写器返回或主动上报的消息
    /// </summary>
    public interface IMessageNotification
    {
        byte[] ReceivedData { get; set; }
        int StatusCode { get; set; }
        uint MessageID { get; }
        string GetMessageType();
    }

    /// <summary>
    /// 协议的帧解析
    /// </summary>
    public interface IProcess
    {
        void Parse(byte[] buff, out List<byte[]> msgAry);
        uint GetMessageID(byte[] rxMsg);
        IMessage ConnectMessage { get; }
        IMessage DisconnectMessage { get; }
        string PortType { get; set; }
        IMessageNotification ParseMessageNotification(byte[] recvMsg);
    }

    /// <summary>
    /// What BaseReader needs of a port. Receive blocks until bytes arrive and returns 0 once the
    /// port is closed.
    /// </summary>
    public interface IPort
    {
        /// <summary>"TCP", "RS232" or "USB"; the serial types get the 0x55/0x56 escaping.</summary>
        string PortType { get; }
        bool Open();
        void Close();
        bool Send(byte[] data);
        int Receive(byte[] buffer);
    }

    /// <summary>
    /// 返回报文的数据部分（类型与状态之后、CRC之前）
    /// </summary>
    public class ReceivedInfo
    {
        protected byte[] buff;

        public ReceivedInfo(byte[] buff)
        {
            this.buff = buff;
        }
    }
}
