/*
 * Exercises the IRP1 protocol layer without a device: a region frequency table, how command
 * objects frame their bytes, how Decode cuts a byte stream into frames, and how replies and tag
 * reports are read back. The command checks cover the length, the message type, the CRC16, and the
 * start byte and escaping used on serial ports. Simulator.Frame builds well-formed frames for the
 * decoder and the message classes to read. Decode keeps unfinished bytes from one Parse call to
 * the next, so within a test the order of calls matters.
 */
using System.Linq;
using System.Collections.Generic;
using Draderio.NetAPI.Core;
using Draderio.NetAPI.Protocol.IRP1;
using ReaderSimulator;
using Xunit;

public class ProtocolTests
{
    [Fact]
    public void RegionChannelTable()
    {
        // For the US 915–928 table, index 24 has no channel and indexes 25 to 49 run from 915.25
        // to 927.25, which is 12 MHz over 24 steps.
        var table = new FrequencyTable(FrequencyTable.Name.US_915_928);
        Assert.Null(table.List[24]);
        Assert.Equal("915.25", table.List[25]);
        Assert.Equal("927.25", table.List[49]);
    }

    [Fact]
    public void CommandFrames()
    {
        // The length 0x0002 counts the type byte 0x01 and the one data byte 0x07. ValidateCRC16
        // checks the CRC over the whole frame.
        byte[] frame = new Gpi_800(0x07).TransmitterData;
        Assert.Equal(new byte[] { 0x00, 0x02, 0x01, 0x07 }, frame.Take(4).ToArray());
        Assert.True(CRCClass.ValidateCRC16(frame));

        // A two-byte 0x09xx type counts both type bytes in the length.
        frame = new FirmwareUpgrading(1, new byte[] { 0xAA }).TransmitterData;
        // Packet number 1 is written as four bytes 00 00 00 01 before the data AA. The length is
        // 7: two type bytes, four packet bytes and one data byte.
        Assert.Equal(new byte[] { 0x00, 0x07, 0x09, 0x11, 0x00, 0x00, 0x00, 0x01, 0xAA }, frame.Take(9).ToArray());
        Assert.True(CRCClass.ValidateCRC16(frame));

        // Serial ports get a 0x55 start byte and 0x55/0x56 escaped as 0x56 0x56 / 0x56 0x57.
        var escaped = new Gpi_800(0x55) { PortType = "RS232" }.TransmitterData;
        // The data byte 0x55 comes out as 56 56 after the 0x55 start byte. The length and type
        // bytes stay as they are because neither is 0x55 or 0x56.
        Assert.Equal(new byte[] { 0x55, 0x00, 0x02, 0x01, 0x56, 0x56 }, escaped.Take(6).ToArray());
    }

    /// <summary>
    /// Turns the out parameter into a return value; the list holds each complete frame found in
    /// this call.
    /// </summary>
    static List<byte[]> Parse(IProcess decode, byte[] bytes)
    {
        List<byte[]> frames;
        decode.Parse(bytes, out frames);
        return frames;
    }

    [Fact]
    public void ParseSplitsKeepsPartialFramesAndResynchronises()
    {
        IProcess decode = new Decode();
        // a has the one-byte type 0x11 and b the two-byte type 0x0912. Only the first three bytes
        // of a second b are passed, so the decoder must keep them and finish that frame when the
        // rest arrives in the next call.
        byte[] a = Simulator.Frame(0x11, 0, new byte[] { 1, 2, 3 }), b = Simulator.Frame(0x0912, 0, new byte[] { 4 });
        var frames = Parse(decode, a.Concat(b).Concat(b.Take(3)).ToArray());
        Assert.Equal(new[] { a, b }, frames);
        Assert.Equal(new[] { b }, Parse(decode, b.Skip(3).ToArray()));
        // For a 0x09xx frame the message ID is read from both type bytes.
        Assert.Equal(0x0912u, decode.GetMessageID(b));

        // Noise before a frame, and a frame with a bad CRC, are dropped.
        byte[] bad = (byte[])a.Clone();
        // Flipping the last byte breaks the CRC. The leading A0 FF is noise, so the decoder has to
        // skip both and pick up b after the bad frame.
        bad[bad.Length - 1] ^= 0xFF;
        Assert.Equal(new[] { a, b }, Parse(decode, new byte[] { 0xA0, 0xFF }.Concat(a).Concat(bad).Concat(b).ToArray()));
    }

    [Fact]
    public void SerialParseRemovesEscapesAcrossChunks()
    {
        // The "USB" port type is expected to be decoded with the serial start byte and escapes
        // too.
        IProcess decode = new Decode { PortType = "USB" };
        byte[] frame = Simulator.Frame(0x11, 0, new byte[] { 0x55, 0x56 });
        byte[] wire = Decode.formatData(frame);
        // The first 0x56 on the wire is the escape for the data byte 0x55. Cutting right after it
        // splits the escape pair across two chunks, so the first call returns nothing and the
        // second must still undo the escape.
        int cut = System.Array.IndexOf(wire, (byte)0x56) + 1;
        Assert.Empty(Parse(decode, wire.Take(cut).ToArray()));
        Assert.Equal(new[] { frame }, Parse(decode, wire.Skip(cut).ToArray()));
    }

    [Fact]
    public void TagReportTrailersAreStripped()
    {
        // With all three flags on, a 6C report carries RSSI, time and count trailers. Here the
        // data is antenna 2, the four EPC bytes, RSSI FF C4, eight time bytes, then 01 2C, which
        // is a read count of 300. No EPC length is sent, so the test expects the EPC to be what is
        // left once the trailers are taken off the end.
        var reader = new Reader("r1", "TCP", "127.0.0.1:1") { };
        reader.isRssiEnable = reader.isUtcEnable = reader.isTagCountEnable = true;
        byte[] epc = { 0xE2, 0x00, 0x00, 0x01 };
        byte[] data = new byte[] { 2 }.Concat(epc).Concat(new byte[] { 0xFF, 0xC4, 0, 0, 0, 0, 0x5F, 0x5E, 0x10, 0, 0x01, 0x2C }).ToArray();
        var report = new RXD_EPC_6C { ReceivedData = Simulator.Frame(MessageType.msgClass["RXD_EPC_6C"], 0, data) };
        var notification = new RXD_TagData(reader, report);
        Assert.NotSame(notification, notification.Clone());
        Assert.Equal(report.ReceivedData, notification.ReceivedData);
        var tag = notification.ReceivedMessage;
        Assert.Equal("6C", tag.TagType);
        Assert.Equal(epc, tag.EPC);
        Assert.Equal(2, tag.Antenna);
        Assert.Equal(new byte[] { 0xFF, 0xC4 }, tag.RSSI);
        Assert.Equal(8, tag.RXDTime.Length);
        Assert.Equal(300, tag.ReadCount);
    }

    static byte[] Body(BaseMessage msg)
    {
        // Drops the two length bytes and a one-byte type at the front and the two CRC bytes at the
        // end, which is why the body is Length - 5 bytes long.
        byte[] frame = msg.TransmitterData;
        return frame.Skip(3).Take(frame.Length - 5).ToArray();
    }

    [Fact]
    public void EveryAntennaComesBeforeTheRestOfTheBody()
    {
        byte[] antennas = { 1, 2, 3 }, pwd = { 0xA1, 0xA2, 0xA3, 0xA4 }, data = { 0x12, 0x34 };
        var pairs = new[]
        {
            new BaseMessage[] { new WriteTag_6C(1, pwd, MemoryBank.User, 2, 1, data), new WriteTag_6C(antennas, pwd, MemoryBank.User, 2, 1, data) },
            new BaseMessage[] { new WriteTagNoPassWord_6C(1, MemoryBank.User, 2, 1, data), new WriteTagNoPassWord_6C(antennas, MemoryBank.User, 2, 1, data) },
            new BaseMessage[] { new MarginRead_6C(1, pwd, MemoryBank.User, 2, 1), new MarginRead_6C(antennas, pwd, MemoryBank.User, 2, 1) },
            new BaseMessage[] { new WriteEpc(1, pwd, data), new WriteEpc(antennas, pwd, data) },
            new BaseMessage[] { new WriteEpc(1, pwd, data, 2), new WriteEpc(antennas, pwd, data, 2) },
        };
        // The single-antenna form starts its body with the antenna byte. The list form must start
        // with all the antenna bytes 1, 2, 3, with no count before them, and then match the rest
        // exactly.
        foreach (var pair in pairs)
            Assert.Equal(antennas.Concat(Body(pair[0]).Skip(1)), Body(pair[1]));
    }

    [Fact]
    public void NonzeroStatusGivesErrorText()
    {
        // A reply status of 0x02 gives StatusCode 2 and the text "Invalid parameter". A code with
        // no text, such as 0x7E, falls back to its hex value, and setting ReceivedData again reads
        // the new frame.
        var query = new SysQuery_500(1, 2) { ReceivedData = Simulator.Frame(0x11, 0x02, new byte[1]) };
        Assert.Equal(2, query.StatusCode);
        Assert.Equal("Invalid parameter", query.ErrInfo);
        query.ReceivedData = Simulator.Frame(0x11, 0x7E, new byte[1]);
        Assert.Equal("7E", query.ErrInfo);
    }
}
