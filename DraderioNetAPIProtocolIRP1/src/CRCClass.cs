namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// CRC-16/CCITT-FALSE (polynomial 0x1021, initial 0xFFFF), high byte first.
    /// </summary>
    public static class CRCClass
    {
        public static byte[] GetCRC16(byte[] data)
        {
            ushort crc = Compute(data, data.Length);
            return new byte[] { (byte)(crc >> 8), (byte)crc };
        }

        /// <summary>
        /// True when the last two bytes of the frame are the CRC of the bytes before them.
        /// </summary>
        public static bool ValidateCRC16(byte[] frame)
        {
            if (frame == null || frame.Length < 3) return false;
            ushort crc = Compute(frame, frame.Length - 2);
            return frame[frame.Length - 2] == (byte)(crc >> 8) && frame[frame.Length - 1] == (byte)crc;
        }

        private static ushort Compute(byte[] data, int length)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < length; i++)
            {
                crc ^= (ushort)(data[i] << 8);
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
            return crc;
        }
    }
}
