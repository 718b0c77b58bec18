/*
 * Checks how the demo maps a device description to a reader object, and the demo's small list and
 * status models. ATEAReaderManager.getReader picks a reader class from the model family found in
 * the device name and gives it a network or VCP transport. DeviceItem works out its DeviceType
 * from the name, and the remaining checks go through each model's state and ToString text. Each
 * test builds its own objects, so no state passes between them.
 */
using ATx88Demo;
using com.draderio.lib.atx88;
using com.draderio.lib.module.barcode.types;
using com.draderio.lib.transport;
using com.draderio.lib.transport.types;
using com.draderio.lib.types;
using Xunit;

public class ATx88DemoTests
{
    /// <summary>
    /// The row "ats200 gate" expects AT388Reader, so the name match must ignore case and put the
    /// ATS200 family with the AT388 reader. The six-argument DeviceItem must carry port 5000 into
    /// the ATransportNetwork.
    /// </summary>
    [Theory]
    [InlineData("AT188-1", typeof(AT188Reader))]
    [InlineData("ats200 gate", typeof(AT388Reader))]
    [InlineData("ATD100-9", typeof(ATD100Reader))]
    [InlineData("ATT739", typeof(ATT739Reader))]
    public void ReaderIsChosenByModelFamily(string name, System.Type readerClass)
    {
        var reader = ATEAReaderManager.getReader(new DeviceItem(ConnectType.NETWORK, name, "127.0.0.1", 5000, "", true));
        Assert.IsType(readerClass, reader);
        var transport = Assert.IsType<ATransportNetwork>(reader.Transport);
        Assert.Equal(5000, transport.Port);
    }

    [Fact]
    public void UnknownModelOrConnectTypeGivesNoReader()
    {
        // A name with no known model gives null, and so does a USB connection even with a known
        // model name; a VCP connection gets an ATransportVcp instead.
        Assert.Null(ATEAReaderManager.getReader(new DeviceItem(ConnectType.NETWORK, "Printer-9", "127.0.0.1")));
        Assert.Null(ATEAReaderManager.getReader(new DeviceItem(ConnectType.USB, "AT188-1", "usb0")));
        Assert.IsType<ATransportVcp>(ATEAReaderManager.getReader(new DeviceItem(ConnectType.VCP, "AT388", "/dev/ttyACM0")).Transport);
    }

    [Fact]
    public void LongerModelNamesAreMatchedFirst()
    {
        // "my-at188np-01" also contains AT188, so expecting AT188NP means the longer model names
        // must be tried first; ATD100N over ATD100 is the same case. A null name must give UNKNOWN
        // rather than throw.
        Assert.Equal(DeviceType.AT188NP, new DeviceItem(ConnectType.VCP, "my-at188np-01", "a").DeviceType);
        Assert.Equal(DeviceType.ATD100N, new DeviceItem(ConnectType.VCP, "ATD100N-02", "a").DeviceType);
        Assert.Equal(DeviceType.UNKNOWN, new DeviceItem(ConnectType.VCP, null, "a").DeviceType);
    }

    [Fact]
    public void DeviceDescriptionAndEquality()
    {
        // ToString lists the connect type, model, [name], [MAC] and [address]. Equals is expected
        // to be one-sided: the item without a MAC matches the one with a MAC, but not the other
        // way round, and a different address never matches.
        var withMac = new DeviceItem(ConnectType.NETWORK, "AT188-1", "10.0.0.5", "00:11");
        var withoutMac = new DeviceItem(ConnectType.NETWORK, "AT188-1", "10.0.0.5");
        Assert.Equal("NETWORK, AT188, [AT188-1], [00:11], [10.0.0.5]", withMac.ToString());
        Assert.True(withoutMac.Equals(withMac));
        Assert.False(withMac.Equals(withoutMac));
        Assert.False(withoutMac.Equals(new DeviceItem(ConnectType.NETWORK, "AT188-1", "10.0.0.6")));
    }

    [Fact]
    public void RetryIsConnectingRightAfterReconnect()
    {
        // IsRetryToConnect is true only for CONNECTING entered straight from RECONNECT; setting
        // CONNECTING again clears it, so the status has to remember the state before the last one.
        var status = new ConnectionStatus();
        status.CurrentStatus = ConnectState.RECONNECT;
        status.CurrentStatus = ConnectState.CONNECTING;
        Assert.True(status.IsRetryToConnect);
        status.CurrentStatus = ConnectState.CONNECTING;
        Assert.False(status.IsRetryToConnect);
        Assert.Equal("RECONNECT", new ConnectionStateChangedEventArgs(ConnectState.RECONNECT).ToString());
    }

    [Fact]
    public void RepeatedScanBumpsCount()
    {
        // After one Update the text ends in a count of 2. It prints as [barcode], type, the second
        // constructor argument, count.
        var item = new BarcodeListItem(BarcodeType.UNKNOWN, "Q", "4901234567894", 0);
        item.Update();
        Assert.Equal("[4901234567894], UNKNOWN, Q, 2", item.ToString());
    }
}
