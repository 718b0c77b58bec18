/*
 * Encodes an unsigned integer as a variable-length sequence of 7-bit groups, most significant
 * first, with the top bit set on every byte except the last. Example: 300 is binary 100101100,
 * padded to 14 bits, which gives 0x82 0x2C. The value 0 gives the single byte 0x00.
 */
using System;

namespace Draderio.NetAPI.Protocol.IRP1
{
    class EVB
    {
        public static Byte[] ConvertToEvb(UInt32 value)
        {
            String evbStr = ConvertString(value.ToString(), 10, 2);
            if (evbStr.Length % 7 > 0) evbStr = evbStr.PadLeft(evbStr.Length + 7 - evbStr.Length % 7, '0');
            Byte[] evb = new Byte[evbStr.Length / 7];
            if (evb.Length > 1)
            {
                for (int i = 0; i < evb.Length; i++)
                {
                    if (i == evb.Length - 1)
                        evb[i] = Convert.ToByte("0" + evbStr.Substring(7 * i, 7), 2);
                    else
                        evb[i] = Convert.ToByte("1" + evbStr.Substring(7 * i, 7), 2);
                }
            }
            else if (evb.Length > 0)
            {
                evb[0] = Convert.ToByte("0" + evbStr, 2);
            }
            return evb;
        }

        /// <summary>
        /// Parses value as a uint in fromBase and prints it in toBase.
        /// </summary>
        public static String ConvertString(String value, Int32 fromBase, Int32 toBase)
        {
            uint number = Convert.ToUInt32(value, fromBase);
            return Convert.ToString(number, toBase);
        }
    }
}
