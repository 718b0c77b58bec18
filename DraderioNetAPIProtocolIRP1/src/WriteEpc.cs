/*
 * Builds the body of a 6C EPC write from the antenna, access password, EPC length in two-byte
 * words and the EPC data padded to an even byte count. The ptr overloads add a trailing pointer
 * byte. Array-antenna constructors put every antenna byte first and keep the rest of the
 * single-antenna body after them. The tag-ID overloads also store a tag ID and bank and subscribe
 * selectTag to OnExecuting.
 */
using System;
using Draderio.NetAPI.Core;

// 6C Write EPC
namespace Draderio.NetAPI.Protocol.IRP1
{
    public class WriteEpc : BaseMessage
    {
        public WriteEpc(byte[] antenna, byte[] accessPwd, byte[] epcData)
            : this(antenna[0], accessPwd, epcData)
        {
            if (antenna.Length > 1)
            {
                // For example, antennas {1, 3} and a 12-byte single-antenna body give 13 bytes: 1,
                // 3, then body bytes 1–11.
                byte[] msgBodytmp = new byte[antenna.Length - 1 + msgBody.Length];
                Array.Copy(antenna, 0, msgBodytmp, 0, antenna.Length);
                Array.Copy(msgBody, 1, msgBodytmp, antenna.Length, msgBody.Length - 1);
                msgBody = msgBodytmp;
            }
        }

        public WriteEpc(byte[] antenna, byte[] accessPwd, byte[] epcData, byte[] tagID, MemoryBank tagIDType)
            : this(antenna, accessPwd, epcData)
        {
            selectId = tagID;
            this.tagIDType = tagIDType;

            OnExecuting += new EventHandler(selectTag);
        }

        public WriteEpc(byte[] antenna, byte[] accessPwd, byte[] epcData, uint ptr)
            : this(antenna[0], accessPwd, epcData, ptr)
        {
            if (antenna.Length > 1)
            {
                byte[] msgBodytmp = new byte[antenna.Length - 1 + msgBody.Length];
                Array.Copy(antenna, 0, msgBodytmp, 0, antenna.Length);
                Array.Copy(msgBody, 1, msgBodytmp, antenna.Length, msgBody.Length - 1);
                msgBody = msgBodytmp;
            }
        }

        public WriteEpc(byte antenna, byte[] accessPwd, byte[] epcData)
        {
            if (accessPwd == null || epcData == null) throw new ArgumentNullException();

            byte[] epcDataEvb = null;

            // An odd EPC length is padded with one zero byte, so 5 bytes become 6 and the word
            // count is 3; an even-length array is used as it is, without a copy.
            if ((epcData.Length % 2) == 0)
                epcDataEvb = epcData;
            else
            {
                epcDataEvb = new byte[epcData.Length + 1];
                Array.Copy(epcData, 0, epcDataEvb, 0, epcData.Length);
            }

            // One antenna byte, the password, one word-count byte, then the data; a 4-byte
            // password and 6 data bytes give a 12-byte body with word count 3.
            msgBody = new byte[1 + accessPwd.Length + 1 + epcDataEvb.Length];
            msgBody[0] = antenna;
            Array.Copy(accessPwd, 0, msgBody, 1, accessPwd.Length);
            msgBody[1 + accessPwd.Length] = (byte)(epcDataEvb.Length / 2);
            Array.Copy(epcDataEvb, 0, msgBody, 2 + accessPwd.Length, epcDataEvb.Length);
        }

        public WriteEpc(byte antenna, byte[] accessPwd, byte[] epcData, byte[] tagID, MemoryBank tagIDType)
            : this(antenna, accessPwd, epcData)
        {
            selectId = tagID;
            this.tagIDType = tagIDType;

            OnExecuting += new EventHandler(selectTag);
        }

        public WriteEpc(byte antenna, byte[] accessPwd, byte[] epcData, uint ptr)
        {
            if (accessPwd == null || epcData == null) throw new ArgumentNullException();

            byte[] epcDataEvb = null;

            if ((epcData.Length % 2) == 0)
                epcDataEvb = epcData;
            else
            {
                epcDataEvb = new byte[epcData.Length + 1];
                Array.Copy(epcData, 0, epcDataEvb, 0, epcData.Length);
            }

            // This layout has one more byte than the one without ptr and holds the pointer at the
            // very end, cut to its low byte, so ptr 258 is sent as 2 and is not EVB-encoded.
            msgBody = new byte[1 + accessPwd.Length + 2 + epcDataEvb.Length];
            msgBody[0] = antenna;
            Array.Copy(accessPwd, 0, msgBody, 1, accessPwd.Length);
            msgBody[1 + accessPwd.Length] = (byte)(epcDataEvb.Length / 2);
            Array.Copy(epcDataEvb, 0, msgBody, 2 + accessPwd.Length, epcDataEvb.Length);
            msgBody[2 + accessPwd.Length + epcDataEvb.Length] = (byte)ptr;
        }

        public WriteEpc()
        {
        }

        ~WriteEpc()
        {
            // Removing a new delegate works because equal method and target make equal delegates;
            // without a tag-ID constructor nothing was added and the removal does nothing.
            OnExecuting -= new EventHandler(selectTag);
        }
    }
}
