/*
 * Holds the answers to two frames the reader sends unasked. Both clear isReturn, so
 * BaseReader.Send only writes the frame and never waits for or judges a reply. ReceivedMessage
 * parses the data part of rxData through Decode.getRxMessageData and gives null when there is
 * none.
 */
using System;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 心跳. The reader sends [sequence, 4]; the answer is [sequence, 4][time, 8], sent without
    /// waiting for a reply.
    /// </summary>
    public class Keepalive : BaseMessage
    {
        public Keepalive(byte[] sequence, byte[] time)
        {
            if (sequence == null || time == null) throw new ArgumentNullException();
            isReturn = false;
            // The body is the sequence followed by the time; 4 + 8 bytes give 12.
            msgBody = new byte[sequence.Length + time.Length];
            Array.Copy(sequence, 0, msgBody, 0, sequence.Length);
            Array.Copy(time, 0, msgBody, sequence.Length, time.Length);
        }

        public Keepalive()
        {
            isReturn = false;
        }

        /// <summary>
        /// The new modifier hides the base property, so this typed result is returned only when the
        /// message is typed as Keepalive.
        /// </summary>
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
            }

            public byte[] Sequence
            {
                // The whole data part is returned, with no length check.
                get { return buff; }
            }
        }
    }

    /// <summary>
    /// 自定义业务数据. The reader sends [type][message ID, 4][data]; the acknowledgement is
    /// [type][message ID], sent without waiting for a reply.
    /// </summary>
    public class CustomBusinessData : BaseMessage
    {
        public CustomBusinessData(byte type, byte[] messageID)
        {
            if (messageID == null) throw new ArgumentNullException();
            isReturn = false;
            // A 4-byte ID gives a 5-byte body, with the type byte first.
            msgBody = new byte[1 + messageID.Length];
            msgBody[0] = type;
            Array.Copy(messageID, 0, msgBody, 1, messageID.Length);
        }

        public CustomBusinessData()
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
                // Fields are read in frame order from offset 0: the type, then the four-byte
                // message ID.
                Type = ReportField.Take(buff, ref offset, 1)[0];
                MessageID = ReportField.Take(buff, ref offset, 4);
            }

            public byte Type { get; private set; }
            public byte[] MessageID { get; private set; }
        }
    }
}
