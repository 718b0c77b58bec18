/*
 * Builds the body of a 6C write that carries no access password: antenna, memory bank, EVB start
 * pointer, length byte and data. The array-antenna constructors put the extra antenna bytes in
 * front of the single-antenna body. The tag-ID overloads also store a tag ID and bank and
 * subscribe selectTag to OnExecuting.
 */
using System;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    public class WriteTagNoPassWord_6C : BaseMessage
    {
        public WriteTagNoPassWord_6C(byte[] antenna, MemoryBank memoryBank, uint ptr, byte length, byte[] data)
            : this(antenna[0], memoryBank, ptr, length, data)
        {
            // Multi-antenna bodies continue after the antenna bytes, as in the other 6C commands.
            if (antenna.Length > 1)
            {
                // For example, antennas {2, 4} and a 7-byte single-antenna body give 8 bytes: 2,
                // 4, then body bytes 1–6.
                byte[] msgBodytmp = new byte[antenna.Length - 1 + msgBody.Length];
                Array.Copy(antenna, 0, msgBodytmp, 0, antenna.Length);
                Array.Copy(msgBody, 1, msgBodytmp, antenna.Length, msgBody.Length - 1);
                msgBody = msgBodytmp;
            }
        }

        public WriteTagNoPassWord_6C(byte[] antenna, MemoryBank memoryBank, uint ptr, byte length, byte[] data, byte[] tagID, MemoryBank tagIDType)
            : this(antenna, memoryBank, ptr, length, data)
        {
            selectId = tagID;
            this.tagIDType = tagIDType;

            OnExecuting += new EventHandler(selectTag);
        }

        public WriteTagNoPassWord_6C(byte antenna, MemoryBank memoryBank, uint ptr, byte length, byte[] data)
        {
            // Only the data is checked; the antenna array, bank and length are used as given.
            if (data == null) throw new ArgumentNullException();
            byte[] evb = EVB.ConvertToEvb(ptr);

            // The three fixed bytes are antenna, bank and length; four data bytes with an n-byte
            // pointer give a body of 7 + n bytes.
            msgBody = new byte[3 + data.Length + evb.Length];

            int index = 0;
            msgBody[0] = antenna;
            index++;

            msgBody[index] = (byte)memoryBank;
            index++;

            Array.Copy(evb, 0, msgBody, index, evb.Length);
            index += evb.Length;

            // The length byte is written as given and is not compared with data.Length.
            msgBody[index] = length;
            index++;

            Array.Copy(data, 0, msgBody, index, data.Length);
        }

        public WriteTagNoPassWord_6C(byte antenna, MemoryBank memoryBank, uint ptr, byte length, byte[] data, byte[] tagID, MemoryBank tagIDType)
            : this(antenna, memoryBank, ptr, length, data)
        {
            selectId = tagID;
            this.tagIDType = tagIDType;

            OnExecuting += new EventHandler(selectTag);
        }

        public WriteTagNoPassWord_6C()
        {
        }

        ~WriteTagNoPassWord_6C()
        {
            // Removing a new delegate works because equal method and target make equal delegates;
            // if nothing was added, the removal does nothing.
            OnExecuting -= new EventHandler(selectTag);
        }
    }
}
