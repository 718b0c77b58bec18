// Stand-in for the reader SDK com.draderio.lib (not available here). It holds only the members
// that ATx88Demo/src calls; readers are devices and are not rebuilt: they keep their transport.
using System;
using com.draderio.lib.transport;
using com.draderio.lib.types;

namespace com.draderio.lib.types
{
    public enum DeviceType { UNKNOWN, AT188, AT188EX, AT188NP, AT388, ATSL, ATS100, ATS200, ATD100, ATD100N, ATT739 }

    public static class DeviceTypeExtensions
    {
        public static string toString(this DeviceType type) { return type.ToString(); }
    }
}

namespace com.draderio.lib.transport.types
{
    public enum ConnectType { NETWORK, VCP, USB }

    public enum ConnectState { DISCONNECTED, CONNECTING, RECONNECT }

    public static class ConnectTypeExtensions
    {
        public static string toString(this ConnectType type) { return type.ToString(); }
    }
}

namespace com.draderio.lib.module.barcode.types
{
    public enum BarcodeType { UNKNOWN }
}

namespace com.draderio.lib.util.diagnotics
{
    public static class ATLog
    {
        public const int L1 = 1;

        public static void e(string tag, string format, params object[] args)
        {
            Console.WriteLine("E/" + tag + ": " + string.Format(format, args));
        }

        public static void i(string tag, int level, string format, params object[] args)
        {
            Console.WriteLine("I" + level + "/" + tag + ": " + string.Format(format, args));
        }
    }
}

namespace com.draderio.lib.transport
{
    public abstract class ATransport
    {
        private readonly DeviceType deviceType;

        public string Name { get; private set; }
        public string Address { get; private set; }

        protected ATransport(DeviceType deviceType, string name, string address)
        {
            this.deviceType = deviceType;
            Name = name;
            Address = address;
        }

        public DeviceType getDeviceType() { return deviceType; }
    }

    public class ATransportNetwork : ATransport
    {
        public int Port { get; private set; }
        public bool Reconnect { get; private set; }

        public ATransportNetwork(DeviceType deviceType, string name, string address, int port, bool reconnect)
            : base(deviceType, name, address)
        {
            Port = port;
            Reconnect = reconnect;
        }
    }

    public class ATransportVcp : ATransport
    {
        public ATransportVcp(DeviceType deviceType, string name, string address) : base(deviceType, name, address) { }
    }
}

namespace com.draderio.lib.reader
{
    public abstract class ATEAReader
    {
        public ATransport Transport { get; private set; }
        public int CheckInterval { get; private set; }

        protected ATEAReader(ATransport transport)
        {
            Transport = transport;
            CheckInterval = 1000;
        }

        public void setCheckInterval(int interval) { CheckInterval = interval; }
    }
}

namespace com.draderio.lib.atx88
{
    using com.draderio.lib.reader;

    public class AT188Reader : ATEAReader { public AT188Reader(ATransport transport) : base(transport) { } }
    public class AT388Reader : ATEAReader { public AT388Reader(ATransport transport) : base(transport) { } }
    public class ATD100Reader : ATEAReader { public ATD100Reader(ATransport transport) : base(transport) { } }
    public class ATT739Reader : ATEAReader { public ATT739Reader(ATransport transport) : base(transport) { } }
}
