/*
 * Builds the body of a 6C select command from the memory bank, EVB start pointer, match length in
 * bits and the match data. It can be followed by target, action, truncate and EPC-length bytes.
 * The static select helper sends one such command through a reader to match a tag ID from pointer
 * 0 of the given bank, and returns the command's status code.
 */
using System;
using Draderio.NetAPI.Core;

// 6C Select Tag
namespace Draderio.NetAPI.Protocol.IRP1
{
    public class SelectTag_6C : BaseMessage
    {
        public SelectTag_6C(MemoryBank memoryBank, uint ptr, byte matchBitLength, byte[] tagData)
        {
            if (tagData == null) throw new ArgumentNullException();
            byte[] evb = EVB.ConvertToEvb(ptr);

            // One bank byte, the pointer, one length byte and the data; the longer constructor
            // adds four trailing bytes, hence 5 there instead of 1.
            msgBody = new byte[1 + tagData.Length + evb.Length + 1];

            int index = 0;
            msgBody[0] = (byte)memoryBank;
            index++;

            Array.Copy(evb, 0, msgBody, index, evb.Length);
            index += evb.Length;

            msgBody[index] = matchBitLength;
            index++;

            Array.Copy(tagData, 0, msgBody, index, tagData.Length);
        }

        public SelectTag_6C(MemoryBank memoryBank, uint ptr, byte matchBitLength, byte[] tagData, byte target, byte action, byte truncate, byte Epclength)
        {
            if (tagData == null) throw new ArgumentNullException();
            byte[] evb = EVB.ConvertToEvb(ptr);

            msgBody = new byte[1 + tagData.Length + evb.Length + 5];

            int index = 0;
            msgBody[0] = (byte)memoryBank;
            index++;

            Array.Copy(evb, 0, msgBody, index, evb.Length);
            index += evb.Length;

            msgBody[index] = matchBitLength;
            index++;

            Array.Copy(tagData, 0, msgBody, index, tagData.Length);
            index += tagData.Length;

            msgBody[index] = target;
            index++;
            msgBody[index] = action;
            index++;
            msgBody[index] = truncate;
            index++;
            msgBody[index] = Epclength;
        }

        public SelectTag_6C()
        {
        }

        internal static int select(Reader reader, byte[] tagID, MemoryBank tagIDType)
        {
            if (tagID == null) throw new ArgumentNullException();
            // IDs over 32 bytes are cut to their first 32 bytes, so a 40-byte ID is matched on
            // bytes 0–31 only.
            if (tagID.Length > 32)
            {
                byte[] tagIDtmp = new byte[32];
                Array.Copy(tagID, 0, tagIDtmp, 0, 32);
                tagID = tagIDtmp;
            }

            int bitlen = tagID.Length * 8;

            // A 32-byte ID would need 256 bits, which does not fit the length byte, so it is sent
            // with a match length of 255; a 12-byte ID gives 96.
            if (bitlen > 255) bitlen = 255;
            SelectTag_6C selectMsg = new SelectTag_6C(tagIDType, 0, (byte)bitlen, tagID);
            reader.Send(selectMsg);

            // Returns the status code the message holds after Send, so the caller sees the outcome
            // of this select alone.
            return selectMsg.StatusCode;
        }
    }
}
