using System.Linq;
using System;
using Draderio.NetAPI.Protocol.IRP1;

/// <summary>
/// Builds a reply or report frame: [length, 2][type][status][data][CRC16].
/// </summary>
static class Frames
{
    public static byte[] Build(uint type, byte status, params byte[] data)
    {
        int typeBytes = type > 0xFF ? 2 : 1;
        int length = typeBytes + 1 + data.Length;
        byte[] frame = new byte[length + 4];
        frame[0] = (byte)(length >> 8);
        frame[1] = (byte)length;
        if (typeBytes == 2) frame[2] = (byte)(type >> 8);
        frame[1 + typeBytes] = (byte)type;
        frame[2 + typeBytes] = status;
        Array.Copy(data, 0, frame, 3 + typeBytes, data.Length);
        byte[] crc = CRCClass.GetCRC16(frame.Take(length + 2).ToArray());
        frame[length + 2] = crc[0];
        frame[length + 3] = crc[1];
        return frame;
    }

    public static byte[] Concat(params byte[][] parts)
    {
        int length = 0;
        foreach (byte[] p in parts) length += p.Length;
        byte[] all = new byte[length];
        int offset = 0;
        foreach (byte[] p in parts) { Array.Copy(p, 0, all, offset, p.Length); offset += p.Length; }
        return all;
    }
}
