using System;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// GB select: body is memory area, target, rule, EVB-encoded pointer, match length in bits, then
    /// the match data.
    /// </summary>
    public class GB_SelectTag : BaseMessage
    {
        public GB_SelectTag(GBMemoryBank memoryBank, byte target, byte rule, uint ptr, byte matchBitLength, byte[] tagData)
        {
            if (tagData == null) throw new ArgumentNullException();
            byte[] evb = EVB.ConvertToEvb(ptr);
            msgBody = new byte[4 + evb.Length + tagData.Length];
            msgBody[0] = (byte)memoryBank;
            msgBody[1] = target;
            msgBody[2] = rule;
            Array.Copy(evb, 0, msgBody, 3, evb.Length);
            msgBody[3 + evb.Length] = matchBitLength;
            Array.Copy(tagData, 0, msgBody, 4 + evb.Length, tagData.Length);
        }

        public GB_SelectTag()
        {
        }

        internal static int select(Reader reader, byte target, byte rule, uint ptr, byte[] tagID, GBMemoryBank tagIDType)
        {
            if (tagID == null) throw new ArgumentNullException();
            // As in SelectTag_6C: at most 32 bytes, and the bit length must fit in one byte.
            if (tagID.Length > 32) Array.Resize(ref tagID, 32);
            int bitlen = Math.Min(tagID.Length * 8, 255);
            GB_SelectTag selectMsg = new GB_SelectTag(tagIDType, target, rule, ptr, (byte)bitlen, tagID);
            reader.Send(selectMsg);
            return selectMsg.StatusCode;
        }
    }
}
