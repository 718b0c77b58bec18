namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 系统参数查询；body is the parameter byte (0x91 model, 0x14 RSSI flag, 0x18 UTC flag, ...)
    /// </summary>
    public class SysQuery_800 : BaseMessage
    {
        public SysQuery_800(byte parameter)
        {
            msgBody = new byte[] { parameter };
        }

        public SysQuery_800()
        {
        }

        public ReceivedInfo ReceivedMessage
        {
            get
            {
                byte[] buff = Decode.getRxMessageData(rxData);
                return buff != null ? new ReceivedInfo(buff) : null;
            }
        }

        new public class ReceivedInfo : Draderio.NetAPI.Core.ReceivedInfo
        {
            public ReceivedInfo(byte[] buff) : base(buff)
            {
            }

            /// <summary>
            /// The whole reply data.
            /// </summary>
            public byte[] QueryData
            {
                get { return buff; }
            }
        }
    }
}
