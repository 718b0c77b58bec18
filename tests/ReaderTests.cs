/*
 * Drives Reader end to end against the ReaderSimulator. Each test starts a simulator, either on a
 * TCP port the system picks, on one side of a socat pseudo-terminal pair, or dialling out to a
 * local listener. It then connects a Reader, sends commands, and checks both the replies and the
 * lines the simulator prints. Printed adds to the shared lines list from the simulator's side, so
 * reads of it are taken under the same lock. xUnit makes a new instance for each test, so sim,
 * reader and lines belong to one test, and Dispose closes what that test opened.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using System.Threading;
using Draderio.NetAPI.Core;
using Draderio.NetAPI.Protocol.IRP1;
using ReaderSimulator;
using Xunit;

/// <summary>
/// The Reader over TCP against the reader simulator on a free loopback port.
/// </summary>
public class ReaderTests : IDisposable
{
    /// <summary>
    /// The simulator's tag EPCs, 24 hex digits each, which is 12 bytes.
    /// </summary>
    const string Epc1 = "E20000000000000000000001", Epc2 = "E20000000000000000000002";
    readonly List<string> lines = new List<string>();
    Simulator sim;
    Reader reader;

    Reader Connect(params string[] args)
    {
        // "--port 0" is added last, and the address is built from sim.Port after Start, which
        // gives the port actually bound.
        StartSimulator(args.Concat(new[] { "--port", "0" }).ToArray());
        reader = new Reader("sim", "TCP", "127.0.0.1:" + sim.Port);
        Assert.True(reader.Connect());
        return reader;
    }

    void StartSimulator(params string[] args)
    {
        sim = new Simulator(args);
        sim.Printed += line => { lock (lines) lines.Add(line); };
        sim.Start();
    }

    string[] Received(string name)
    {
        // The spaces around the name keep one message name from matching inside a longer one.
        lock (lines) return lines.Where(l => l.Contains(" " + name + " ")).ToArray();
    }

    static bool WaitFor(Func<bool> condition)
    {
        // Polls up to 100 times, 50 ms apart, so about 5 seconds. It then checks once more so the
        // answer matches the final state.
        for (int i = 0; i < 100 && !condition(); i++) Thread.Sleep(50);
        return condition();
    }

    public void Dispose()
    {
        if (reader != null) reader.Disconnect();
        sim.Stop();
        if (socat != null) socat.Kill();
    }

    Process socat;

    [Fact]
    public void SerialPseudoTerminalKeepsEscapedBytes()
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            // socat links two raw pseudo-terminals as the files sim and app in a fresh temp
            // folder. If socat cannot be started, Process.Start throws Win32Exception and the test
            // ends without failing.
            socat = Process.Start("socat", string.Format("pty,raw,echo=0,link={0}/sim pty,raw,echo=0,link={0}/app", dir));
        }
        catch (Win32Exception)
        {
            return; // no socat on this machine
        }
        // The links appear only once socat has started, so they must be waited for before the
        // simulator opens its end.
        Assert.True(WaitFor(() => File.Exists(dir + "/sim") && File.Exists(dir + "/app")));
        StartSimulator("--serial", dir + "/sim,115200", "--model", "RF-SERIAL");
        reader = new Reader("serial", "RS232", dir + "/app,115200");
        Assert.True(reader.Connect());
        Assert.Equal("RF-SERIAL", reader.ModelNumber);
        // 55, 56 and 57 cover both escaped values and one plain value, so the round trip checks
        // escaping in both directions over the serial line.
        Assert.True(reader.Send(new SysConfig_500(0x05, 3, new byte[] { 0x55, 0x56, 0x57 })));
        var query = new SysQuery_500(0x05, 3);
        Assert.True(reader.Send(query));
        Assert.Equal(new byte[] { 0x55, 0x56, 0x57 }, query.ReceivedMessage.QueryData);
    }

    /// <summary>
    /// A port the caller supplies to Reader in place of one Reader opens itself. Receive returns
    /// the number of bytes read, and 0 when the stream has ended.
    /// </summary>
    class CallerPort : IPort
    {
        readonly TcpClient client = new TcpClient();
        readonly int port;

        public CallerPort(int port) { this.port = port; }
        public string PortType { get { return "TCP"; } }
        public bool Open() { client.Connect("127.0.0.1", port); return true; }
        public void Close() { client.Close(); }
        public bool Send(byte[] data) { client.GetStream().Write(data, 0, data.Length); return true; }
        public int Receive(byte[] buffer) { return client.GetStream().Read(buffer, 0, buffer.Length); }
    }

    [Fact]
    public void CallersPortAndAcceptedSocket()
    {
        StartSimulator("--port", "0", "--model", "RF-PORT");
        var viaPort = new Reader("port", new CallerPort(sim.Port));
        Assert.True(viaPort.Connect());
        Assert.Equal("RF-PORT", viaPort.ModelNumber);
        viaPort.Disconnect();
        sim.Stop();

        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // With --connect the simulator dials out to this listener, and the Reader is built on the
        // accepted socket. The listener is stopped right after one accept.
        StartSimulator("--connect", "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port, "--model", "RF-DIAL");
        reader = new Reader(listener.AcceptSocket());
        listener.Stop();
        Assert.True(reader.Connect());
        Assert.Equal("RF-DIAL", reader.ModelNumber);
    }

    [Fact]
    public void FirmwareGoesOutInPacketsThenReset()
    {
        Connect();
        string file = Path.GetTempFileName();
        // A 300-byte file goes out as packets of 128, 128 and 44 bytes, and the upgrade is
        // followed by exactly one ResetReader_800.
        File.WriteAllBytes(file, new byte[300]);
        Assert.True(reader.Send(new FirmwareUpgrade_800(file)));
        Assert.True(WaitFor(() => Received("ResetReader_800").Length == 1));
        lock (lines)
            Assert.Equal(new[] { "packet 1, 128 bytes, ok, total 128 bytes", "packet 2, 128 bytes, ok, total 256 bytes", "packet 3, 44 bytes, ok, total 300 bytes" },
                lines.Where(l => l.StartsWith("packet")));
    }

    [Fact]
    public void FailingPacketOrBadArm9NameStopsTheUpgrade()
    {
        // With --fail-packet 2 the simulator fails packet 2. The log is expected to show three
        // failed tries of it, then StatusCode 9 and no reset.
        Connect("--fail-packet", "2");
        string file = Path.GetTempFileName();
        File.WriteAllBytes(file, new byte[300]);
        var upgrade = new FirmwareUpgrade_800(file);
        Assert.False(reader.Send(upgrade));
        Assert.Equal(9, upgrade.StatusCode);
        Assert.Equal(3, lines.Count(l => l.StartsWith("packet 2, 128 bytes, failed")));
        Assert.Empty(Received("ResetReader_800"));

        lock (lines) lines.Clear();
        // The temp file's name is not taken for an ARM9 upgrade, so Send must fail before any ARM9
        // upgrade message reaches the simulator.
        Assert.False(reader.Send(new FirmwareUpgrade_ARM9(file)));
        Assert.Empty(Received("FirmwareUpgrade_ARM9"));
        Assert.Empty(Received("FirmwareUpgrading_ARM9"));
    }

    [Fact]
    public void ConnectProbesModelAndFlags()
    {
        // The --rssi and --count options turn on the RSSI and count flags that Connect reads from
        // the simulator, while UTC stays off.
        Connect("--model", "RF-TEST", "--rssi", "--count");
        Assert.Equal("RF-TEST", reader.ModelNumber);
        Assert.True(reader.IsRssiEnable);
        Assert.False(reader.IsUtcEnable);
        Assert.True(reader.IsTagCountEnable);

        // A reader that does not answer 0x91 and gives no data for 0x20 / 0x21.
        reader.Disconnect();
        sim.Stop();
        // With no model given, ModelNumber falls back to "XC-RF".
        Connect("--model", "");
        Assert.Equal("XC-RF", reader.ModelNumber);
    }

    [Fact]
    public void ConfigurationThenQueryAndAFailingCommand()
    {
        // --fail makes the simulator answer PowerParamConfig_500 with status 02. Send then returns
        // false, and ErrInfo gives that status's text.
        Connect("--fail", "PowerParamConfig_500=02");
        Assert.True(reader.Send(new SysConfig_500(0x05, 2, new byte[] { 0xAB, 0xCD })));
        var query = new SysQuery_500(0x05, 2);
        Assert.True(reader.Send(query));
        Assert.Equal(new byte[] { 0xAB, 0xCD }, query.ReceivedMessage.QueryData);
        // Clone gives a separate object, and the original query still decodes the same data
        // afterwards.
        Assert.NotSame(query, query.Clone());
        Assert.Equal(new byte[] { 0xAB, 0xCD }, query.ReceivedMessage.QueryData);

        var tagConfig = new ReadTagConfig_6C(0x01, new byte[] { 0x05 });
        Assert.True(reader.Send(tagConfig));
        Assert.Equal(new byte[] { 0x05 }, tagConfig.ReceivedMessage.InfoParam);

        var power = new PowerParamConfig_500(0x01, new byte[] { 0x00, 0x1E });
        Assert.False(reader.Send(power));
        Assert.Equal("Invalid parameter", power.ErrInfo);
    }

    [Fact]
    public void WriteWithTagIdSelectsFirst()
    {
        Connect();
        byte[] tagID = { 0xE2, 0x00, 0x00, 0x01 };
        // Given a tag ID and its bank, Send first selects that tag (the log line ending E2000001)
        // and only then writes. The check is that SelectTag_6C comes earlier in the log than
        // WriteTag_6C.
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
        // The select answered with 04 gives "No tag found", and the WriteEpc itself is never sent.
        var write = new WriteEpc(1, new byte[4], new byte[] { 0x30, 0x00 }, new byte[] { 0xE2 }, MemoryBank.EPC);
        Assert.False(reader.Send(write));
        Assert.Equal("No tag found", write.ErrInfo);
        Assert.Empty(Received("WriteEpc"));
    }

    [Fact]
    public void ReadTagOneOrUntilTimeout()
    {
        Connect("--tags", Epc1 + "," + Epc2);
        // ReadTag(1, true) returns a single report, the first tag.
        var one = new ReadTag(1, true);
        Assert.True(reader.Send(one));
        var first = new RXD_EPC_6C { ReceivedData = one.ReceivedData }.ReceivedMessage;
        Assert.Equal(Epc1, Util.ConvertByteArrayToHexString(first.EPC));

        // ReadTag(1, false) gathers reports until its 600 ms Timeout. Six reports of the same size
        // as the single one are expected in that time.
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
        // With IsReturn false, Send does not wait for the reports. They arrive through
        // OnMessageNotificationReceived on another thread, hence the lock around tags.
        reader.Send(new ReadTag(1, false) { IsReturn = false });
        Assert.True(WaitFor(() => { lock (tags) return tags.Count == 6; }));
        var last = tags.Last();
        Assert.Equal(Epc2, Util.ConvertByteArrayToHexString(last.EPC));
        // The last of the six reports is the second tag, with RSSI FF D2 and a read count of 3.
        Assert.Equal(new byte[] { 0xFF, 0xD2 }, last.RSSI);
        Assert.Equal(3, last.ReadCount);
    }

    [Fact]
    public void FilteringHoldsBackAFirstReport()
    {
        Connect("--tags", Epc1);
        // With one tag, filtering on, StartNotifyReadCount 2 and EffectiveIntervalTime 300, the
        // listener must fire exactly twice. Another 200 ms must bring no third call.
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
        // The listener reads the decoded report, which the single-acknowledgement check below
        // relies on.
        reader.OnMessageNotificationReceived += (r, msg) => { if (msg is RXD_TagData) ((RXD_TagData)msg).ReceivedMessage.ToString(); };
        // The simulator sends a keepalive, a PC time request and a TID report without being asked.
        // Each RX line is what it got back from the Reader.
        Assert.True(WaitFor(() => Received("Keepalive").Length > 0 && Received("PcSendTime_500").Length > 0 && Received("RXD_TID_6C_2").Length > 0));
        // A listener that reads the report does not acknowledge it again.
        Thread.Sleep(200);
        Assert.Single(Received("RXD_TID_6C_2"));
        // Keepalive: sequence 1 and the time; PC time: reader ID and four time bytes; TID: reader ID and data number.
        Assert.Matches("RX 0x6B Keepalive 00000001[0-9A-F]{16}$", Received("Keepalive")[0]);
        Assert.Matches("RX 0x1D PcSendTime_500 00000001[0-9A-F]{8}$", Received("PcSendTime_500")[0]);
        Assert.EndsWith("RXD_TID_6C_2 0000000100000007", Received("RXD_TID_6C_2")[0]);
    }
}
