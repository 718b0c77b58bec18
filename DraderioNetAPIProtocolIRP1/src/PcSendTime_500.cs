/*
 * Sends the reader ID and current time to set the reader's RTC in centralized reporting. Both
 * constructors set isReturn to false, and the nested ReceivedInfo returns the decoded reply as the
 * reader ID.
 */
using System;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 集中式上报读写器当前时间设置RTC
    /// </summary>
    public class PcSendTime_500 : BaseMessage
    {
        public PcSendTime_500(byte[] readerID, byte[] time)
        {
            // Both arrays are required; either being null throws before isReturn or the body is
            // set.
            if (readerID == null || time == null)
                throw new ArgumentNullException();

            isReturn = false;
            // The body is readerID then time with no separator, so 4 ID bytes and 6 time bytes
            // give a 10-byte body.
            msgBody = new byte[readerID.Length + time.Length];
            Array.Copy(readerID, 0, msgBody, 0, readerID.Length);
            Array.Copy(time , 0, msgBody, readerID.Length, time.Length);
        }

        public PcSendTime_500()
        {
            isReturn = false;
        }

        /// <summary>
        /// 设备返回报文
        /// </summary>
        public ReceivedInfo ReceivedMessage
        {
            get
            {
                byte[] buff = Decode.getRxMessageData(rxData);
                return buff != null ? new ReceivedInfo(buff) : null;
            }
        }

        /// <summary>
        /// 自定义设备返回报文格式
        /// </summary>
        new public class ReceivedInfo : Draderio.NetAPI.Core.ReceivedInfo
        {
            public ReceivedInfo(byte[] buff) : base(buff)
            {

            }

            public byte[] ReaderID
            {
                get
                {
                    // A full copy of the reply, so callers cannot alter buff through it.
                    byte[] query = new byte[buff.Length];
                    Array.Copy(buff, 0, query, 0, query.Length);

                    return query;
                }
            }
        }
    }
}
