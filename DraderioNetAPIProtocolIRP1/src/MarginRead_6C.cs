/*
 * Builds the body of a 6C margin read from the antenna, access password, memory bank, EVB-encoded
 * start pointer and a length byte. The array-antenna constructors reuse the single-byte layout and
 * put the extra antenna bytes in front. The tag-ID overloads also store a tag ID and bank and
 * subscribe selectTag to OnExecuting.
 */
using System;
using Draderio.NetAPI.Core;

// 6C Margin Read
namespace Draderio.NetAPI.Protocol.IRP1
{
    public class MarginRead_6C : BaseMessage
    {
        public MarginRead_6C(byte[] antenna, byte[] accessPwd, MemoryBank memoryBank, uint ptr, byte length)
            : this(antenna[0], accessPwd, memoryBank, ptr, length)
        {
            // The multi-antenna layout matches the one in WriteTag_6C: the body continues after
            // the antenna bytes.
            if (antenna.Length > 1)
            {
                // For example, antennas {1, 2} and an 8-byte single-antenna body give 9 bytes: 1,
                // 2, then the 7 body bytes that follow the first antenna byte.
                byte[] msgBodytmp = new byte[antenna.Length - 1 + msgBody.Length];
                Array.Copy(antenna, 0, msgBodytmp, 0, antenna.Length);
                Array.Copy(msgBody, 1, msgBodytmp, antenna.Length, msgBody.Length - 1);
                msgBody = msgBodytmp;
            }
        }

        public MarginRead_6C(byte[] antenna, byte[] accessPwd, MemoryBank memoryBank, uint ptr, byte length, byte[] tagID, MemoryBank tagIDType)
            : this(antenna, accessPwd, memoryBank, ptr, length)
        {
            selectId = tagID;
            this.tagIDType = tagIDType;

            OnExecuting += new EventHandler(selectTag);
        }

        public MarginRead_6C(byte antenna, byte[] accessPwd, MemoryBank memoryBank, uint ptr, byte length)
        {
            // Only the password is checked here; a null antenna array already fails in the array
            // constructors when they read antenna[0].
            if (accessPwd == null) throw new ArgumentNullException();

            byte[] evb = EVB.ConvertToEvb(ptr);

            // The seven fixed bytes assume a four-byte password: one antenna byte, four password
            // bytes, one bank byte and one length byte. If the EVB form of ptr takes n bytes, the
            // body is 7 + n bytes.
            msgBody = new byte[7 + evb.Length];

            int index = 0;
            msgBody[0] = antenna;
            index++;

            Array.Copy(accessPwd, 0, msgBody, index, accessPwd.Length);
            index = index + accessPwd.Length;

            msgBody[index] = (byte)memoryBank;
            index++;

            Array.Copy(evb, 0, msgBody, index, evb.Length);
            index += evb.Length;

            msgBody[index] = length;
        }

        public MarginRead_6C(byte antenna, byte[] accessPwd, MemoryBank memoryBank, uint ptr, byte length, byte[] tagID, MemoryBank tagIDType)
            : this(antenna, accessPwd, memoryBank, ptr, length)
        {
            selectId = tagID;
            this.tagIDType = tagIDType;

            OnExecuting += new EventHandler(selectTag);
        }

        public MarginRead_6C()
        {
        }

        ~MarginRead_6C()
        {
            OnExecuting -= new EventHandler(selectTag);
        }
    }
}
