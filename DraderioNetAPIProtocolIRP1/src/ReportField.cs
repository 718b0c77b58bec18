using System;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// Reads the fields of a report's data, moving the offset past each one.
    /// </summary>
    internal static class ReportField
    {
        /// <summary>
        /// count bytes, or what is left when fewer remain.
        /// </summary>
        internal static byte[] Take(byte[] buff, ref int offset, int count)
        {
            count = Math.Max(0, Math.Min(count, buff.Length - offset));
            byte[] field = new byte[count];
            Array.Copy(buff, offset, field, 0, count);
            offset += count;
            return field;
        }

        /// <summary>
        /// A field preceded by its one-byte length.
        /// </summary>
        internal static byte[] Prefixed(byte[] buff, ref int offset)
        {
            int count = offset < buff.Length ? buff[offset++] : 0;
            return Take(buff, ref offset, count);
        }

        /// <summary>
        /// The big-endian read count in the two bytes at offset, or 1 when they are absent.
        /// </summary>
        internal static int Count(byte[] buff, int offset)
        {
            return buff.Length - offset >= 2 ? (buff[offset] << 8) + buff[offset + 1] : 1;
        }
    }
}
