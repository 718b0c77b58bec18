/*
 * Parses three 6B tag reports. Each ReceivedMessage takes the data part of rxData through
 * Decode.getRxMessageData and parses it again on every get. It returns null when there is no data
 * part. Each nested ReceivedInfo reads its fields in frame order from offset 0 through
 * ReportField.
 */
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 6B 标签ID上报. Data: [antenna][ID, 8][RSSI, 2][read count, 2, when counting is on].
    /// </summary>
    public class RXD_ID_6B : BaseMessageNotification
    {
        public ReceivedInfo ReceivedMessage
        {
            get
            {
                byte[] buff = Decode.getRxMessageData(rxData);
                // Every read of this property builds a new ReceivedInfo, so reading several fields
                // is cheaper through one stored result.
                return buff != null ? new ReceivedInfo(buff) : null;
            }
        }

        new public class ReceivedInfo : Draderio.NetAPI.Core.ReceivedInfo
        {
            public ReceivedInfo(byte[] buff) : base(buff)
            {
                int offset = 0;
                // The antenna is byte 0, the ID bytes 1–8 and RSSI bytes 9–10, so the read count
                // is looked for from offset 11.
                Antenna = ReportField.Take(buff, ref offset, 1)[0];
                ID = ReportField.Take(buff, ref offset, 8);
                RSSI = ReportField.Take(buff, ref offset, 2);
                // The count exists only when counting is on, so it is read from whatever remains
                // after the RSSI.
                ReadCount = ReportField.Count(buff, offset);
            }

            public byte Antenna { get; private set; }
            public byte[] ID { get; private set; }
            public byte[] RSSI { get; private set; }
            public int ReadCount { get; private set; }
        }
    }

    /// <summary>
    /// 6B 标签ID与用户数据上报. Data: [antenna][ID, 8][user data][read count, 2, when counting is on].
    /// </summary>
    public class RXD_ID_UserData_6B : BaseMessageNotification
    {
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
                int offset = 0;
                Antenna = ReportField.Take(buff, ref offset, 1)[0];
                ID = ReportField.Take(buff, ref offset, 8);
                // A length of buff.Length asks for more than can remain after the ID, so all the
                // remaining bytes become UserData. With 21 data bytes that is 12 bytes.
                UserData = ReportField.Take(buff, ref offset, buff.Length);
            }

            public byte Antenna { get; private set; }
            public byte[] ID { get; private set; }
            /// <summary>With counting on, the last two bytes are the read count.</summary>
            public byte[] UserData { get; private set; }
        }
    }

    /// <summary>
    /// 6B 标签ID与用户数据上报（带RSSI与时间）. Data: [antenna][ID, 8][user data length][user data]
    /// [RSSI, 2][read time, 8][read count, 2, when counting is on].
    /// </summary>
    public class RXD_ID_UserData_6B_2 : BaseMessageNotification
    {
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
                int offset = 0;
                Antenna = ReportField.Take(buff, ref offset, 1)[0];
                ID = ReportField.Take(buff, ref offset, 8);
                // The length byte moves every later field. With length 4, the user data is bytes
                // 10–13, RSSI 14–15 and read time 16–23, and the count starts at 24.
                UserData = ReportField.Prefixed(buff, ref offset);
                RSSI = ReportField.Take(buff, ref offset, 2);
                ReadTime = ReportField.Take(buff, ref offset, 8);
                ReadCount = ReportField.Count(buff, offset);
            }

            public byte Antenna { get; private set; }
            public byte[] ID { get; private set; }
            public byte[] UserData { get; private set; }
            public byte[] RSSI { get; private set; }
            public byte[] ReadTime { get; private set; }
            public int ReadCount { get; private set; }
        }
    }
}
