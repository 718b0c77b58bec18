/*
 * Builds the body of a 6C write with an access password: antenna, password, memory bank, EVB start
 * pointer, length byte and data, in that order. Array-antenna constructors keep every antenna byte
 * at the front. Tag-ID overloads store a tag ID and bank and subscribe selectTag to OnExecuting.
 */
using System;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    public class WriteTag_6C : BaseMessage
    {
        public WriteTag_6C(byte[] antenna, byte[] accessPwd, MemoryBank memoryBank, uint ptr, byte length, byte[] data)
            : this(antenna[0], accessPwd, memoryBank, ptr, length, data)
        {
            // With several antennas, all antenna bytes come first and the rest of the body follows
            // them.
            if (antenna.Length > 1)
            {
                // For example, antennas {1, 2} and a 12-byte single-antenna body give 13 bytes: 1,
                // 2, then body bytes 1–11.
                byte[] msgBodytmp = new byte[antenna.Length - 1 + msgBody.Length];
                Array.Copy(antenna, 0, msgBodytmp, 0, antenna.Length);
                Array.Copy(msgBody, 1, msgBodytmp, antenna.Length, msgBody.Length - 1);
                msgBody = msgBodytmp;
            }
        }

        public WriteTag_6C(byte[] antenna, byte[] accessPwd, MemoryBank memoryBank, uint ptr, byte length, byte[] data, byte[] tagID, MemoryBank tagIDType)
            : this(antenna, accessPwd, memoryBank, ptr, length, data)
        {
            selectId = tagID;
            this.tagIDType = tagIDType;

            OnExecuting += new EventHandler(selectTag);
        }

        public WriteTag_6C(byte antenna, byte[] accessPwd, MemoryBank memoryBank, uint ptr, byte length, byte[] data)
        {
            if (accessPwd == null || data == null) throw new ArgumentNullException();
            byte[] evb = EVB.ConvertToEvb(ptr);

            // The seven fixed bytes assume a four-byte password: one antenna byte, four password
            // bytes, one bank byte and one length byte. With 4 data bytes and an n-byte pointer
            // the body is 11 + n bytes.
            msgBody = new byte[7 + data.Length + evb.Length];

            int index = 0;
            msgBody[0] = antenna;
            index++;

            Array.Copy(accessPwd, 0, msgBody, index, accessPwd.Length);
            index = index + accessPwd.Length;

            msgBody[index] = (byte)memoryBank;
            index++;

            Array.Copy(evb, 0, msgBody, index, evb.Length);
            index += evb.Length;

            // The length byte is written as given and is not compared with data.Length.
            msgBody[index] = length;
            index++;

            Array.Copy(data, 0, msgBody, index, data.Length);
        }

        public WriteTag_6C(byte antenna, byte[] accessPwd, MemoryBank memoryBank, uint ptr, byte length, byte[] data, byte[] tagID, MemoryBank tagIDType)
            : this(antenna, accessPwd, memoryBank, ptr, length, data)
        {
            selectId = tagID;
            this.tagIDType = tagIDType;

            OnExecuting += new EventHandler(selectTag);
        }

        public WriteTag_6C()
        {
        }

        ~WriteTag_6C()
        {
            // Removing a new delegate works because equal method and target make equal delegates;
            // without a tag-ID constructor nothing was added and the removal does nothing.
            OnExecuting -= new EventHandler(selectTag);
        }
    }
}
