using System;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 6C EPC上报. Data: [antenna][EPC][RSSI, 2, when on][UTC, 8, when on][read count, 2, when on];
    /// EPC holds everything after the antenna, and RXD_TagData strips the trailers from its end.
    /// </summary>
    public class RXD_EPC_6C : BaseMessageNotification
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
                EPC = ReportField.Take(buff, ref offset, buff.Length);
            }

            public byte Antenna { get; private set; }
            public byte[] EPC { get; private set; }

            /// <summary>The whole report data in hex.</summary>
            public string TagData
            {
                get { return Util.ConvertByteArrayToHexString(buff); }
            }
        }
    }

    /// <summary>
    /// 6C TID上报. Data: [antenna][TID][RSSI, 2, from "500" readers][read count, 2, when on].
    /// </summary>
    public class RXD_TID_6C : BaseMessageNotification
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
                TID = ReportField.Take(buff, ref offset, buff.Length);
            }

            public byte Antenna { get; private set; }
            public byte[] TID { get; private set; }
        }
    }

    /// <summary>
    /// 6C TID上报（需应答）. Data: [reader ID, 4][data number, 4][TID][antenna][time, 8][read count,
    /// 2, when on]. The antenna stands after the TID here: RXD_TagData realigns the fields from the
    /// end when a count follows. The acknowledgement is [reader ID][data number], sent without
    /// waiting for an answer.
    /// </summary>
    public class RXD_TID_6C_2 : BaseMessage
    {
        public RXD_TID_6C_2(byte[] readerID, byte[] dataNO)
        {
            if (readerID == null || dataNO == null) throw new ArgumentNullException();
            isReturn = false;
            msgBody = new byte[readerID.Length + dataNO.Length];
            Array.Copy(readerID, 0, msgBody, 0, readerID.Length);
            Array.Copy(dataNO, 0, msgBody, readerID.Length, dataNO.Length);
        }

        public RXD_TID_6C_2()
        {
            isReturn = false;
        }

        new public ReceivedInfo ReceivedMessage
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
                ReaderID = ReportField.Take(buff, ref offset, 4);
                DataNO = ReportField.Take(buff, ref offset, 4);
                TID = ReportField.Take(buff, ref offset, buff.Length - offset - 9);
                Antenna = ReportField.Take(buff, ref offset, 1)[0];
                Time = ReportField.Take(buff, ref offset, 8);
            }

            public byte[] ReaderID { get; private set; }
            public byte[] DataNO { get; private set; }
            public byte[] TID { get; private set; }
            public byte Antenna { get; private set; }
            public byte[] Time { get; private set; }
        }
    }

    /// <summary>
    /// 6C EPC+TID+用户数据上报. Data: [antenna][EPC length][EPC, then RSSI 2 and UTC 8 when on]
    /// [TID length][TID][user data length][user data][read count, 2, when on].
    /// </summary>
    public class RXD_EPC_TID_UserData_6C : BaseMessageNotification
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
                EPC = ReportField.Prefixed(buff, ref offset);
                TID = ReportField.Prefixed(buff, ref offset);
                UserData = ReportField.Prefixed(buff, ref offset);
                ReadCount = ReportField.Count(buff, offset);
            }

            public byte Antenna { get; private set; }
            public byte[] EPC { get; private set; }
            public byte[] TID { get; private set; }
            public byte[] UserData { get; private set; }
            public int ReadCount { get; private set; }
        }
    }

    /// <summary>
    /// 6C EPC+TID+用户数据上报（带温度与频点）. Data: as RXD_EPC_TID_UserData_6C, with
    /// [temperature, 2, signed tenths of a degree][frequency, 4, kHz] before the read count.
    /// </summary>
    public class RXD_EPC_TID_UserData_6C_2 : BaseMessageNotification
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
                EPC = ReportField.Prefixed(buff, ref offset);
                TID = ReportField.Prefixed(buff, ref offset);
                UserData = ReportField.Prefixed(buff, ref offset);
                byte[] t = ReportField.Take(buff, ref offset, 2);
                byte[] f = ReportField.Take(buff, ref offset, 4);
                Temperature = t.Length == 2 ? ((short)((t[0] << 8) + t[1]) / 10.0).ToString("0.0") : "";
                Frequency = f.Length == 4 ? ((uint)((f[0] << 24) + (f[1] << 16) + (f[2] << 8) + f[3])).ToString() : "";
                ReadCount = ReportField.Count(buff, offset);
            }

            public byte Antenna { get; private set; }
            public byte[] EPC { get; private set; }
            public byte[] TID { get; private set; }
            public byte[] UserData { get; private set; }
            public int ReadCount { get; private set; }
            /// <summary>Degrees Celsius, one decimal.</summary>
            public string Temperature { get; private set; }
            /// <summary>kHz.</summary>
            public string Frequency { get; private set; }

            /// <summary>The whole report data in hex.</summary>
            public string TagData
            {
                get { return Util.ConvertByteArrayToHexString(buff); }
            }
        }
    }

    /// <summary>
    /// 6C EPC+PC上报. Data: [antenna][PC, 2][EPC][RSSI, 2][read count, 2, when on]; RSSI is read from
    /// the end, so with counting on it holds the count and RXD_TagData moves the fields back.
    /// </summary>
    public class RXD_EPC_PC_6C : BaseMessageNotification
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
                PC = ReportField.Take(buff, ref offset, 2);
                EPC = ReportField.Take(buff, ref offset, buff.Length - offset - 2);
                RSSI = buff.Length - offset >= 2 ? ReportField.Take(buff, ref offset, 2) : null;
            }

            public byte Antenna { get; private set; }
            public byte[] PC { get; private set; }
            public byte[] EPC { get; private set; }
            public byte[] RSSI { get; private set; }
        }
    }

    /// <summary>
    /// 6C EPC+TID+用户数据+保留区上报. Data: [antenna][EPC length][EPC][TID length][TID][user data
    /// length][user data][reserved length][reserved][RSSI, 2][read time, 8][read count, 2, when on].
    /// </summary>
    public class RXD_EPC_TID_UserData_Reserved_6C : BaseMessageNotification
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
                EPC = ReportField.Prefixed(buff, ref offset);
                TID = ReportField.Prefixed(buff, ref offset);
                UserData = ReportField.Prefixed(buff, ref offset);
                Reserved = ReportField.Prefixed(buff, ref offset);
                RSSI = ReportField.Take(buff, ref offset, 2);
                ReadTime = ReportField.Take(buff, ref offset, 8);
                ReadCount = ReportField.Count(buff, offset);
            }

            public byte Antenna { get; private set; }
            public byte[] EPC { get; private set; }
            public byte[] TID { get; private set; }
            public byte[] UserData { get; private set; }
            public byte[] Reserved { get; private set; }
            public byte[] RSSI { get; private set; }
            public byte[] ReadTime { get; private set; }
            public int ReadCount { get; private set; }
        }
    }
}
