using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Draderio.NetAPI.Core;
using Draderio.NetAPI.Protocol.IRP1;
using ReaderSimulator;
using Xunit;

/// <summary>
/// Reader jobs over TCP against the reader simulator on a free loopback port.
/// </summary>
public class ReaderJobTests : IDisposable
{
    const string Epc1 = "E20000000000000000000001", Epc2 = "E20000000000000000000002";
    readonly List<string> lines = new List<string>();
    Simulator sim;
    Reader reader;

    Reader Connect(params string[] args)
    {
        sim = new Simulator(args.Concat(new[] { "--port", "0" }).ToArray());
        sim.Printed += line => { lock (lines) lines.Add(line); };
        sim.Start();
        reader = new Reader("sim", "TCP", "127.0.0.1:" + sim.Port);
        Assert.True(reader.Connect());
        return reader;
    }

    string[] Received(string name)
    {
        lock (lines) return lines.Where(l => l.Contains(" " + name + " ")).ToArray();
    }

    static bool WaitFor(Func<bool> condition)
    {
        for (int i = 0; i < 100 && !condition(); i++) Thread.Sleep(50);
        return condition();
    }

    public void Dispose()
    {
        if (reader != null) reader.Disconnect();
        sim.Stop();
    }

    [Fact]
    public void ConnectProbesModelAndFlags()
    {
        Connect("--model", "RF-TEST", "--rssi", "--count");
        Assert.Equal("RF-TEST", reader.ModelNumber);
        Assert.True(reader.IsRssiEnable);
        Assert.False(reader.IsUtcEnable);
        Assert.True(reader.IsTagCountEnable);
    }

    [Fact]
    public void ConfigurationThenQueryAndAFailingCommand()
    {
        Connect("--fail", "PowerParamConfig_500=02");
        Assert.True(reader.Send(new SysConfig_500(0x05, 2, new byte[] { 0xAB, 0xCD })));
        var query = new SysQuery_500(0x05, 2);
        Assert.True(reader.Send(query));
        Assert.Equal(new byte[] { 0xAB, 0xCD }, query.ReceivedMessage.QueryData);

        var power = new PowerParamConfig_500(0x01, new byte[] { 0x00, 0x1E });
        Assert.False(reader.Send(power));
        Assert.Equal("Invalid parameter", power.ErrInfo);
    }

    [Fact]
    public void WriteWithTagIdSelectsFirst()
    {
        Connect();
        byte[] tagID = { 0xE2, 0x00, 0x00, 0x01 };
        var write = new WriteTag_6C(1, new byte[4], MemoryBank.User, 0, 1, new byte[] { 0x12, 0x34 }, tagID, MemoryBank.EPC);
        Assert.True(reader.Send(write));
        lock (lines)
        {
            int select = lines.FindIndex(l => l.Contains(" SelectTag_6C ") && l.EndsWith("E2000001"));
            Assert.True(select >= 0 && select < lines.FindIndex(l => l.Contains(" WriteTag_6C ")));
        }
    }

    [Fact]
    public void FailingSelectStopsTheWrite()
    {
        Connect("--fail", "SelectTag_6C=04");
        var write = new WriteEpc(1, new byte[4], new byte[] { 0x30, 0x00 }, new byte[] { 0xE2 }, MemoryBank.EPC);
        Assert.False(reader.Send(write));
        Assert.Equal("No tag found", write.ErrInfo);
        Assert.Empty(Received("WriteEpc"));
    }

    [Fact]
    public void ReadTagOneOrUntilTimeout()
    {
        Connect("--tags", Epc1 + "," + Epc2);
        var one = new ReadTag(1, true);
        Assert.True(reader.Send(one));
        var first = new RXD_EPC_6C { ReceivedData = one.ReceivedData }.ReceivedMessage;
        Assert.Equal(Epc1, Util.ConvertByteArrayToHexString(first.EPC));

        var all = new ReadTag(1, false) { Timeout = 600 };
        Assert.True(reader.Send(all));
        Assert.Equal(6 * one.ReceivedData.Length, all.ReceivedData.Length);
    }

    [Fact]
    public void TagNotificationsDecodeEpcRssiAndCount()
    {
        Connect("--tags", Epc1 + "," + Epc2, "--rssi", "--count");
        var tags = new List<RXD_TagData.ReceivedInfo>();
        reader.OnMessageNotificationReceived += (r, msg) => { lock (tags) tags.Add(((RXD_TagData)msg).ReceivedMessage); };
        reader.Send(new ReadTag(1, false) { IsReturn = false });
        Assert.True(WaitFor(() => { lock (tags) return tags.Count == 6; }));
        var last = tags.Last();
        Assert.Equal(Epc2, Util.ConvertByteArrayToHexString(last.EPC));
        Assert.Equal(new byte[] { 0xFF, 0xD2 }, last.RSSI);
        Assert.Equal(3, last.ReadCount);
    }

    [Fact]
    public void FilteringHoldsBackAFirstReport()
    {
        Connect("--tags", Epc1);
        reader.IsFilterTags = true;
        reader.StartNotifyReadCount = 2;
        reader.EffectiveIntervalTime = 300;
        int raised = 0;
        reader.OnMessageNotificationReceived += (r, msg) => Interlocked.Increment(ref raised);
        reader.Send(new ReadTag(1, false) { IsReturn = false });
        Assert.True(WaitFor(() => raised == 2));
        Thread.Sleep(200);
        Assert.Equal(2, raised);
    }

    [Fact]
    public void UnaskedMessagesAreAnswered()
    {
        Connect("--keepalive", "1", "--pc-time", "--tid-report", "--tags", Epc1);
        Assert.True(WaitFor(() => Received("Keepalive").Length > 0 && Received("PcSendTime_500").Length > 0 && Received("RXD_TID_6C_2").Length > 0));
        // Keepalive: sequence 1 and the time; PC time: reader ID and four time bytes; TID: reader ID and data number.
        Assert.Matches("RX 0x6B Keepalive 00000001[0-9A-F]{16}$", Received("Keepalive")[0]);
        Assert.Matches("RX 0x1D PcSendTime_500 00000001[0-9A-F]{8}$", Received("PcSendTime_500")[0]);
        Assert.EndsWith("RXD_TID_6C_2 0000000100000007", Received("RXD_TID_6C_2")[0]);
    }
}
