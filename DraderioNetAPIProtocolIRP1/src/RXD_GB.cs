namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// GB 标签上报. Data: [antenna][coding data length][coding data][information data length]
    /// [information data][user data length][user data][RSSI, 2][read time, 8].
    /// </summary>
    public class RXD_EPC_TID_UserData_GB : BaseMessageNotification
    {
        public ReceivedInfo ReceivedMessage
        {
            get
            {
                // Decodes again on every read and returns null when no data can be extracted from
                // rxData.
                byte[] buff = Decode.getRxMessageData(rxData);
                return buff != null ? new ReceivedInfo(buff) : null;
            }
        }

        new public class ReceivedInfo : Draderio.NetAPI.Core.ReceivedInfo
        {
            public ReceivedInfo(byte[] buff) : base(buff)
            {
                int offset = 0;
                Antenna = ReportField.Take(buff, ref offset, 1)[0];
                CodeData = ReportField.Prefixed(buff, ref offset);
                InformationData = ReportField.Prefixed(buff, ref offset);
                UserData = ReportField.Prefixed(buff, ref offset);
                // RSSI and time follow directly after the three prefixed areas. This type takes no
                // read count, and RXD_TagData leaves its count at 1.
                RSSI = ReportField.Take(buff, ref offset, 2);
                ReadTime = ReportField.Take(buff, ref offset, 8);
            }

            public byte Antenna { get; private set; }
            public byte[] CodeData { get; private set; }
            public byte[] InformationData { get; private set; }
            public byte[] UserData { get; private set; }
            public byte[] RSSI { get; private set; }
            public byte[] ReadTime { get; private set; }
        }
    }
}
