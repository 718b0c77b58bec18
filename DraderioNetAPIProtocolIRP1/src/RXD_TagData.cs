/*
 * Wraps a received notification and, on first request, turns it into one flat tag record: reader
 * name, tag type, EPC, TID, user data, RSSI, read time, antenna and read count. The record
 * constructor picks a branch by the message's short type name, casts the message to that type and
 * copies its fields. Several branches cut trailing count, time or RSSI bytes off the ID field,
 * depending on the reader's flags and type. RXD_TID_6C_2, PcSendTime_500, Keepalive and
 * CustomBusinessData also make it send a reply through the reader, so building the record has side
 * effects.
 */
using System;
using System.Text;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    public class RXD_TagData : BaseMessageNotification
    {
        /// <summary>
        /// The reader and the original notification are kept so the record can be built later, on
        /// first access, with the reader's settings at that moment.
        /// </summary>
        Reader reader;
        IMessageNotification msg;
        ReceivedInfo received;

        public RXD_TagData(Reader reader, IMessageNotification msg)
        {
            this.reader = reader;
            this.msg = msg;

            // Message ID and raw received data are taken from the wrapped notification, so this
            // wrapper reports the same values as the message it wraps.
            this.msgID = msg.MessageID;
            this.ReceivedData = msg.ReceivedData;
        }

        /// <summary>
        /// Built on the first read and kept, so a reply message handled in its constructor is sent
        /// once.
        /// </summary>
        public ReceivedInfo ReceivedMessage
        {
            get
            {
                return received ?? (received = new ReceivedInfo(reader, msg));
            }
        }

        /// <summary>
        /// Every field starts at a default: empty strings, null arrays, antenna 0 and read count 1.
        /// A message with a nonzero status, or a type that no case matches, leaves all of them at
        /// those defaults.
        /// </summary>
        public class ReceivedInfo
        {
            byte antenna;
            string readerName = "";
            string tagType = "";
            byte[] epc = null;
            byte[] epc_pc = null;
            byte[] tid = null;
            byte[] userdata = null;
            byte[] reserved = null;
            byte[] rssi = null;
            byte[] rxdtime = null;
            /// <summary>
            /// One read is assumed unless a branch finds a count in the message.
            /// </summary>
            int readCount = 1;
            string temperature = "";
            string frequency = string.Empty;
            string tagData = string.Empty;

            public ReceivedInfo(Reader reader, IMessageNotification msg)
            {
                // A failed notification yields an empty record and sends no reply either.
                if (msg.StatusCode != 0) return;

                readerName = reader.ReaderName;
                // Taking the text after the last dot reduces a namespaced type name such as
                // a.b.RXD_EPC_6C to RXD_EPC_6C; a name without a dot gives LastIndexOf -1, so the
                // whole string is kept.
                string shortname = msg.GetMessageType();
                shortname = shortname.Substring(shortname.LastIndexOf('.') + 1);
                switch (shortname)
                {
                    case "RXD_ID_6B":
                        RXD_ID_6B rxd_id_6b = (RXD_ID_6B)msg;
                        tagType = "6B";

                        tid = rxd_id_6b.ReceivedMessage.ID;
                        antenna = rxd_id_6b.ReceivedMessage.Antenna;
                        rssi = rxd_id_6b.ReceivedMessage.RSSI;

                        // Without tag counting the count stays at 1 even if the message carries
                        // one.
                        if (reader.isTagCountEnable)
                            readCount = rxd_id_6b.ReceivedMessage.ReadCount;

                        break;
                    case "RXD_ID_UserData_6B":
                        RXD_ID_UserData_6B rxd_iduserdata_6b = (RXD_ID_UserData_6B)msg;
                        tagType = "6B";

                        antenna = rxd_iduserdata_6b.ReceivedMessage.Antenna;
                        tid = rxd_iduserdata_6b.ReceivedMessage.ID;

                        byte[] usrByte = rxd_iduserdata_6b.ReceivedMessage.UserData;

                        // With counting on, the last two user-data bytes are a big-endian count.
                        // For example, {A, B, 0x01, 0x02} leaves user data {A, B} and a count of
                        // 0x01 * 256 + 0x02 = 258.
                        if (reader.isTagCountEnable && (usrByte.Length >= 2))
                        {
                            userdata = new byte[usrByte.Length - 2];
                            Array.Copy(usrByte, 0, userdata, 0, userdata.Length);

                            readCount = (usrByte[usrByte.Length - 2] << 8) + usrByte[usrByte.Length - 1];
                        }
                        else
                            userdata = rxd_iduserdata_6b.ReceivedMessage.UserData;

                        break;
                    case "RXD_ID_UserData_6B_2":
                        RXD_ID_UserData_6B_2 rxd_iduserdata_6b_2 = (RXD_ID_UserData_6B_2)msg;
                        tagType = "6B";

                        tid = rxd_iduserdata_6b_2.ReceivedMessage.ID;
                        userdata = rxd_iduserdata_6b_2.ReceivedMessage.UserData;
                        antenna = rxd_iduserdata_6b_2.ReceivedMessage.Antenna;
                        rssi = rxd_iduserdata_6b_2.ReceivedMessage.RSSI;
                        rxdtime = rxd_iduserdata_6b_2.ReceivedMessage.ReadTime;

                        if (reader.isTagCountEnable)
                            readCount = rxd_iduserdata_6b_2.ReceivedMessage.ReadCount;
                        break;
                    case "RXD_EPC_6C":
                        RXD_EPC_6C rxd_epc_6c = (RXD_EPC_6C)msg;
                        tagType = "6C";

                        antenna = rxd_epc_6c.ReceivedMessage.Antenna;

                        byte[] userByte = rxd_epc_6c.ReceivedMessage.EPC;
                        tagData = rxd_epc_6c.ReceivedMessage.TagData;

                        // Trailing bytes are removed count first, then time, then RSSI, so each
                        // step works on what is left. With all three enabled on a non-500 reader,
                        // an 18-byte field gives the count from bytes 16–17, time from bytes 8–15,
                        // RSSI from bytes 6–7, and a 6-byte EPC.
                        if (reader.isTagCountEnable && (userByte.Length >= 2))
                        {
                            byte[] countByte = new byte[2];
                            byte[] userByte2 = new byte[userByte.Length - 2];
                            Array.Copy(userByte, 0, userByte2, 0, userByte2.Length);
                            Array.Copy(userByte, userByte2.Length, countByte, 0, 2);
                            userByte = userByte2;

                            readCount = (countByte[0] << 8) + countByte[1];
                        }

                        // A type-500 reader always gets its last two bytes split off as RSSI,
                        // whatever isRssiEnable says. The remaining field must therefore hold at
                        // least two bytes.
                        if (reader.readerType == "500")
                        {
                            epc = new byte[userByte.Length - 2];
                            Array.Copy(userByte, 0, epc, 0, userByte.Length - 2);
                            rssi = new byte[2];
                            Array.Copy(userByte, userByte.Length - 2, rssi, 0, 2);
                        }
                        else
                        {
                            // Time is cut before RSSI, so the RSSI is taken from the two bytes
                            // just before the time.
                            if (reader.isUtcEnable && (userByte.Length >= 8))
                            {
                                rxdtime = new byte[8];
                                byte[] tempByte = new byte[userByte.Length - 8];
                                Array.Copy(userByte, 0, tempByte, 0, tempByte.Length);
                                Array.Copy(userByte, tempByte.Length, rxdtime, 0, 8);
                                userByte = tempByte;
                            }

                            if (reader.isRssiEnable && (userByte.Length >= 2))
                            {
                                byte[] tempByte = new byte[userByte.Length - 2];
                                Array.Copy(userByte, 0, tempByte, 0, tempByte.Length);
                                rssi = new byte[2];
                                Array.Copy(userByte, tempByte.Length, rssi, 0, 2);
                                userByte = tempByte;
                            }

                            // Whatever is left after the enabled trims is the EPC, so a reader
                            // with no flags set returns the whole field as the EPC.
                            epc = userByte;
                        }

                        break;
                    case "RXD_TID_6C":
                        RXD_TID_6C rxd_tid_6c = (RXD_TID_6C)msg;
                        tagType = "6C";

                        antenna = rxd_tid_6c.ReceivedMessage.Antenna;

                        byte[] tidByte = rxd_tid_6c.ReceivedMessage.TID;

                        if (reader.isTagCountEnable && (tidByte.Length >= 2))
                        {
                            byte[] countByte = new byte[2];
                            byte[] tidByte2 = new byte[tidByte.Length - 2];
                            Array.Copy(tidByte, 0, tidByte2, 0, tidByte2.Length);
                            Array.Copy(tidByte, tidByte2.Length, countByte, 0, 2);
                            tidByte = tidByte2;

                            readCount = (countByte[0] << 8) + countByte[1];
                        }

                        // For a type-500 reader, the two bytes after the TID are RSSI. They are
                        // split off only when more than two bytes remain, so the TID is never left
                        // empty; otherwise the whole field is the TID.
                        if ((reader.readerType == "500") && (tidByte.Length > 2))
                        {
                            tid = new byte[tidByte.Length - 2];
                            Array.Copy(tidByte, 0, tid, 0, tid.Length);
                            rssi = new byte[2];
                            Array.Copy(tidByte, tid.Length, rssi, 0, 2);
                        }
                        else
                            tid = tidByte;

                        break;
                    case "RXD_TID_6C_2":
                        RXD_TID_6C_2 rxd_tid_6c_2 = (RXD_TID_6C_2)msg;
                        tagType = "6C";

                        byte[] _tidByte = rxd_tid_6c_2.ReceivedMessage.TID;

                        // With counting on, the fields are shifted by two bytes: the last two TID
                        // bytes start the antenna and the time, and the count sits at the end of
                        // the time. For example, TID field {t0, t1, X, Y}, antenna A and time
                        // {T0..T7} give TID {t0, t1}, antenna X, time {Y, A, T0..T5} and count T6
                        // * 256 + T7. The time must hold at least two bytes.
                        if (reader.isTagCountEnable && (_tidByte.Length >= 2))
                        {
                            antenna = rxd_tid_6c_2.ReceivedMessage.Antenna;
                            rxdtime = rxd_tid_6c_2.ReceivedMessage.Time;

                            byte[] _countByte = new byte[2];
                            byte[] _tidByte2 = new byte[_tidByte.Length - 2];
                            Array.Copy(_tidByte, 0, _tidByte2, 0, _tidByte2.Length);
                            Array.Copy(_tidByte, _tidByte2.Length, _countByte, 0, 2);
                            tid = _tidByte2;

                            byte[] _timeByte = new byte[rxdtime.Length];
                            _timeByte[0] = _countByte[1];
                            _timeByte[1] = antenna;
                            Array.Copy(rxdtime, 0, _timeByte, 2, _timeByte.Length - 2);

                            antenna = _countByte[0];
                            readCount = (rxdtime[rxdtime.Length - 2] << 8) + rxdtime[rxdtime.Length - 1];
                            rxdtime = _timeByte;
                        }
                        else
                        {
                            tid = rxd_tid_6c_2.ReceivedMessage.TID;
                            antenna = rxd_tid_6c_2.ReceivedMessage.Antenna;
                            rxdtime = rxd_tid_6c_2.ReceivedMessage.Time;
                        }

                        // Once the record is built, this notification is answered with its reader
                        // ID and data number. Because ReceivedMessage caches the record, reading
                        // it again does not send the reply again.
                        RXD_TID_6C_2 responseMsg = new RXD_TID_6C_2(rxd_tid_6c_2.ReceivedMessage.ReaderID, rxd_tid_6c_2.ReceivedMessage.DataNO);
                        reader.Send(responseMsg);
                        break;
                    case "RXD_EPC_TID_UserData_6C":
                        RXD_EPC_TID_UserData_6C rxd_epctiduserdata_6c = (RXD_EPC_TID_UserData_6C)msg;
                        tagType = "6C";

                        tid = rxd_epctiduserdata_6c.ReceivedMessage.TID;
                        userdata = rxd_epctiduserdata_6c.ReceivedMessage.UserData;
                        antenna = rxd_epctiduserdata_6c.ReceivedMessage.Antenna;
                        // The count is taken here whether or not counting is enabled.
                        readCount = rxd_epctiduserdata_6c.ReceivedMessage.ReadCount;
                        byte[] retByte = rxd_epctiduserdata_6c.ReceivedMessage.EPC;

                        // Only a type-800 reader has time and RSSI cut from the EPC field. The
                        // checks need more than 8 and more than 2 bytes, so neither cut leaves the
                        // EPC empty. A 12-byte field with both enabled gives time from bytes 4–11,
                        // RSSI from bytes 2–3 and EPC bytes 0–1.
                        if (reader.readerType == "800")
                        {
                            if (reader.isUtcEnable && (retByte.Length > 8))
                            {
                                byte[] userByte2 = new byte[retByte.Length - 8];
                                Array.Copy(retByte, 0, userByte2, 0, userByte2.Length);
                                rxdtime = new byte[8];
                                Array.Copy(retByte, userByte2.Length, rxdtime, 0, 8);
                                retByte = userByte2;
                            }

                            if (reader.isRssiEnable && (retByte.Length > 2))
                            {
                                byte[] tmpByte = new byte[retByte.Length - 2];
                                Array.Copy(retByte, 0, tmpByte, 0, tmpByte.Length);
                                rssi = new byte[2];
                                Array.Copy(retByte, tmpByte.Length, rssi, 0, 2);
                                retByte = tmpByte;
                            }

                            epc = retByte;
                        }
                        else
                            epc = rxd_epctiduserdata_6c.ReceivedMessage.EPC;

                        if (reader.isTagCountEnable)
                            readCount = rxd_epctiduserdata_6c.ReceivedMessage.ReadCount;
                        break;
                    case "RXD_EPC_TID_UserData_6C_2":
                        RXD_EPC_TID_UserData_6C_2 rxd_epctiduserdata_6c_2 = (RXD_EPC_TID_UserData_6C_2)msg;
                        tagType = "6C";

                        tid = rxd_epctiduserdata_6c_2.ReceivedMessage.TID;
                        userdata = rxd_epctiduserdata_6c_2.ReceivedMessage.UserData;
                        antenna = rxd_epctiduserdata_6c_2.ReceivedMessage.Antenna;
                        readCount = rxd_epctiduserdata_6c_2.ReceivedMessage.ReadCount;
                        // Temperature, frequency and tag data are passed through as the message
                        // gives them.
                        temperature = rxd_epctiduserdata_6c_2.ReceivedMessage.Temperature;
                        frequency = rxd_epctiduserdata_6c_2.ReceivedMessage.Frequency;
                        tagData = rxd_epctiduserdata_6c_2.ReceivedMessage.TagData;

                        byte[] retByte2 = rxd_epctiduserdata_6c_2.ReceivedMessage.EPC;

                        // Same trimming order and limits as the RXD_EPC_TID_UserData_6C branch:
                        // time first, then RSSI, and only on a type-800 reader.
                        if (reader.readerType == "800")
                        {
                            if (reader.isUtcEnable && (retByte2.Length > 8))
                            {
                                byte[] userByte2 = new byte[retByte2.Length - 8];
                                Array.Copy(retByte2, 0, userByte2, 0, userByte2.Length);
                                rxdtime = new byte[8];
                                Array.Copy(retByte2, userByte2.Length, rxdtime, 0, 8);
                                retByte2 = userByte2;
                            }

                            if (reader.isRssiEnable && (retByte2.Length > 2))
                            {
                                byte[] tmpByte = new byte[retByte2.Length - 2];
                                Array.Copy(retByte2, 0, tmpByte, 0, tmpByte.Length);
                                rssi = new byte[2];
                                Array.Copy(retByte2, tmpByte.Length, rssi, 0, 2);
                                retByte2 = tmpByte;
                            }

                            epc = retByte2;
                        }
                        else
                            epc = rxd_epctiduserdata_6c_2.ReceivedMessage.EPC;

                        if (reader.isTagCountEnable)
                            readCount = rxd_epctiduserdata_6c_2.ReceivedMessage.ReadCount;

                        break;
                    case "RXD_EPC_PC_6C":
                        RXD_EPC_PC_6C rxd_epcpc_6c = (RXD_EPC_PC_6C)msg;
                        tagType = "6C";

                        antenna = rxd_epcpc_6c.ReceivedMessage.Antenna;
                        epc_pc = rxd_epcpc_6c.ReceivedMessage.PC;
                        epc = rxd_epcpc_6c.ReceivedMessage.EPC;
                        rssi = rxd_epcpc_6c.ReceivedMessage.RSSI;

                        // With counting on, the RSSI field holds the count and the real RSSI is
                        // the last two EPC bytes. RSSI {0x00, 0x05} and EPC {E0..E5, R0, R1} give
                        // count 5, RSSI {R0, R1} and EPC {E0..E5}. The RSSI bytes are written into
                        // the array that the RSSI property returned, which must hold at least two
                        // bytes.
                        if (reader.isTagCountEnable && (epc.Length >= 2) && (rssi != null))
                        {
                            readCount = (rssi[0] << 8) + rssi[1];
                            byte[] epcByte = new byte[epc.Length - 2];
                            Array.Copy(epc, epc.Length - 2, rssi, 0, 2);
                            Array.Copy(epc, 0, epcByte, 0, epcByte.Length);
                            epc = epcByte;
                        }

                        break;
                    case "RXD_EPC_TID_UserData_Reserved_6C":
                        RXD_EPC_TID_UserData_Reserved_6C rxd_epctiduserdatareserved_6c = (RXD_EPC_TID_UserData_Reserved_6C)msg;
                        tagType = "6C";

                        epc = rxd_epctiduserdatareserved_6c.ReceivedMessage.EPC;
                        tid = rxd_epctiduserdatareserved_6c.ReceivedMessage.TID;
                        userdata = rxd_epctiduserdatareserved_6c.ReceivedMessage.UserData;
                        reserved = rxd_epctiduserdatareserved_6c.ReceivedMessage.Reserved;
                        antenna = rxd_epctiduserdatareserved_6c.ReceivedMessage.Antenna;
                        rssi = rxd_epctiduserdatareserved_6c.ReceivedMessage.RSSI;
                        rxdtime = rxd_epctiduserdatareserved_6c.ReceivedMessage.ReadTime;

                        if (reader.isTagCountEnable)
                            readCount = rxd_epctiduserdatareserved_6c.ReceivedMessage.ReadCount;
                        break;
                    // InformationData is stored as the TID and CodeData as the EPC; no count is
                    // read here, so the count stays at 1.
                    case "RXD_EPC_TID_UserData_GB":
                        RXD_EPC_TID_UserData_GB rxd_epctiduserdata_gb = (RXD_EPC_TID_UserData_GB)msg;
                        tagType = "GB";

                        tid = rxd_epctiduserdata_gb.ReceivedMessage.InformationData;
                        epc = rxd_epctiduserdata_gb.ReceivedMessage.CodeData;
                        userdata = rxd_epctiduserdata_gb.ReceivedMessage.UserData;
                        antenna = rxd_epctiduserdata_gb.ReceivedMessage.Antenna;
                        rssi = rxd_epctiduserdata_gb.ReceivedMessage.RSSI;
                        rxdtime = rxd_epctiduserdata_gb.ReceivedMessage.ReadTime;
                        break;
                    // Leaves the tag fields at their defaults and answers with the current time as
                    // seconds since the Unix epoch, taken from local time, in four bytes.
                    case "PcSendTime_500":
                        PcSendTime_500 pcSendTime = (PcSendTime_500)msg;

                        if (pcSendTime.StatusCode == 0)
                        {
                            #region UTC
                            DateTime currTime = DateTime.Now;
                            TimeSpan ts = (currTime - new DateTime(1970, 1, 1));
                            int use_time = (int)ts.TotalSeconds;
                            // BitConverter follows host byte order; on a little-endian host the
                            // reversal below puts the bytes in big-endian order.
                            byte[] timeByte = BitConverter.GetBytes(use_time);
                            byte[] setting_time = new byte[4];
                            setting_time[0] = timeByte[3];
                            setting_time[1] = timeByte[2];
                            setting_time[2] = timeByte[1];
                            setting_time[3] = timeByte[0];
                            #endregion

                            PcSendTime_500 pcSendTime_500 = new PcSendTime_500(pcSendTime.ReceivedMessage.ReaderID, setting_time);
                            reader.Send(pcSendTime_500);
                        }
                        else
                            Log.Debug(pcSendTime.ErrInfo);

                        break;
                    case "Keepalive":
                        // Replies with 8 bytes: UTC seconds since the Unix epoch, then the current
                        // millisecond times 1000, both big-endian through shifts, so the order
                        // does not depend on the host. For example, millisecond 250 gives 250000 =
                        // 0x0003D090, sent as 00 03 D0 90.
                        DateTime currentDate = DateTime.Now.ToUniversalTime();
                        DateTime Date = new DateTime(1970, 1, 1, 0, 0, 0);
                        TimeSpan span = currentDate.Subtract(Date);
                        int seconds = (int)span.TotalSeconds;
                        int microseconds = DateTime.Now.Millisecond * 1000;
                        byte[] keep_time = new byte[8];
                        keep_time[0] = (byte)(seconds >> 24 & 0xFF);
                        keep_time[1] = (byte)(seconds >> 16 & 0xFF);
                        keep_time[2] = (byte)(seconds >> 8 & 0xFF);
                        keep_time[3] = (byte)(seconds >> 0 & 0xFF);

                        keep_time[4] = (byte)(microseconds >> 24 & 0xFF);
                        keep_time[5] = (byte)(microseconds >> 16 & 0xFF);
                        keep_time[6] = (byte)(microseconds >> 8 & 0xFF);
                        keep_time[7] = (byte)(microseconds >> 0 & 0xFF);
                        Keepalive keepalive = (Keepalive)msg;
                        reader.Send(new Keepalive(keepalive.ReceivedMessage.Sequence, keep_time));
                        break;
                    case "CustomBusinessData":
                        // Answered with the message's type and message ID; no tag fields are
                        // filled.
                        CustomBusinessData cbd = (CustomBusinessData)msg;
                        reader.Send(new CustomBusinessData(cbd.ReceivedMessage.Type, cbd.ReceivedMessage.MessageID));
                        break;
                }
            }

            public string ReaderName
            {
                get { return readerName; }
            }

            public string TagType
            {
                get { return tagType; }
            }

            /// <summary>
            /// Holds the EPC left after any count, time or RSSI bytes were cut off, or null for
            /// message types that carry none.
            /// </summary>
            public byte[] EPC
            {
                get { return epc; }
            }

            public byte[] EPC_PC
            {
                get { return epc_pc; }
            }

            public byte[] TID
            {
                get { return tid; }
            }

            public byte[] UserData
            {
                get { return userdata; }
            }

            public byte[] Reserved
            {
                get { return reserved; }
            }

            public byte Antenna
            {
                get { return antenna; }
            }

            public byte[] RSSI
            {
                // Holds two bytes when split off an ID field; otherwise it is the array the
                // message supplied, or null.
                get { return rssi; }
            }

            /// <summary>
            /// Holds raw time bytes as received, or as realigned in the RXD_TID_6C_2 counting case;
            /// no conversion is done.
            /// </summary>
            public byte[] RXDTime
            {
                get { return rxdtime; }
            }

            public int ReadCount
            {
                get { return readCount; }
            }

            public string Temperature
            {
                get { return temperature; }
            }

            public string Frequency
            {
                get { return frequency; }
            }

            public string TagData
            {
                get { return tagData; }
            }
        }
    }
}
