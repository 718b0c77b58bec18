using System.Threading;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 读标签；body is [antenna, mode], mode 0x00 for one tag and 0x01 for every tag until the read
    /// ends. Sent through Reader.Send, the tag reports that arrive are gathered in ReceivedData.
    /// </summary>
    public class ReadTag : BaseMessage
    {
        internal bool isGetOneTag;

        public ReadTag(byte antenna, bool isGetOneTag)
        {
            this.isGetOneTag = isGetOneTag;
            msgBody = new byte[] { antenna, (byte)(isGetOneTag ? 0x00 : 0x01) };
        }

        public ReadTag()
        {
        }

        /// <summary>
        /// Set by Reader.Send after the read, to let late reports be gathered.
        /// </summary>
        public AutoResetEvent EndOfReading { get; set; }
    }
}
