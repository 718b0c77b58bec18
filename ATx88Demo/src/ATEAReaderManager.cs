/*
 * Turns a DeviceItem into a reader object in two steps. First, getTransport picks a network or
 * virtual COM port transport from the item's connection type. Then getReader picks the reader
 * class from the device type that transport reports. Both steps log an error and yield null for
 * unsupported input, so callers must check getReader's result for null before use.
 */
using com.draderio.lib;
using com.draderio.lib.transport;
using com.draderio.lib.transport.types;
using com.draderio.lib.types;
using com.draderio.lib.reader;
using com.draderio.lib.atx88;
using com.draderio.lib.util.diagnotics;


namespace ATx88Demo
{
    /**
     * @brief The AT88x reader manager class
     */
    public static class ATEAReaderManager {
        /// <summary>
        /// Log tag taken from the class name, used by every log call in this class.
        /// </summary>
        private static readonly string TAG = typeof( ATEAReaderManager ).Name;

        private static readonly int INFO = ATLog.L1;

        /// <summary>
        /// Because this is true, readers keep their own check interval; set it to false and
        /// getReader passes 0 to setCheckInterval on each new reader.
        /// </summary>
        private static readonly bool USE_KEEPALIVE = true;

        private static ATransport getTransport( DeviceItem item )
        {
            ATransport transport = null;
            switch(item.ConnectType)
            {
                case ConnectType.NETWORK:
                    // Only the network transport receives the port and the Wi-Fi reconnect flag;
                    // the item's password and MAC are passed to neither transport.
                    transport = new ATransportNetwork(item.DeviceType, item.DeviceName, item.Address, item.Port, item.IsWiFiReconnect);
                    break;

                case ConnectType.VCP:
                    transport = new ATransportVcp(item.DeviceType, item.DeviceName, item.Address);
                    break;

                default:
                    ATLog.e(TAG, "ERROR. getDevice([{0}]) - Failed to not support connect type", item.ToString());
                        break;
            }

            return transport;
        }

        public static ATEAReader getReader( DeviceItem item )
        {
            ATransport transport = null;
            ATEAReader reader = null;

            if((transport = getTransport(item)) == null)
            {
                ATLog.e(TAG, "ERROR. getReader([{0}]) - Failed to not support connection type device", item.ToString());
                return null;
            }

            // Dispatch goes on the device type the transport reports, and several models share one
            // reader class; for example ATSL and ATS200 both get an AT388Reader, and AT188EX gets
            // an AT188Reader.
            switch(transport.getDeviceType())
            {
                case DeviceType.AT188:
                case DeviceType.AT188EX:
                case DeviceType.AT188NP:
                    reader = new AT188Reader(transport);
                    break;

                case DeviceType.AT388:
                case DeviceType.ATSL:
                case DeviceType.ATS100:
                case DeviceType.ATS200:
                    reader = new AT388Reader(transport);
                    break;

                case DeviceType.ATD100:
                case DeviceType.ATD100N:
                    reader = new ATD100Reader(transport);
                    break;

                case DeviceType.ATT739:
                    reader = new ATT739Reader(transport);
                    break;

                default:
                    ATLog.e(TAG, "ERROR. getReader([{0}]) - Failed to not support device", item.ToString());
                    return null;
            }

            if(USE_KEEPALIVE == false)
            {
                reader.setCheckInterval(0);
            }

            ATLog.i(TAG, INFO, "INFO. getReader([{0}])", item.ToString());
            
            return reader;
        }
    }
}
