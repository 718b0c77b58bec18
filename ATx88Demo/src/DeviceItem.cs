/*
 * Describes one reader device: how it is connected, its model, name and address, and an optional
 * MAC, port, password and Wi-Fi reconnect flag. Most constructors infer the model from the name
 * through parseType, while one takes the DeviceType directly. Fields a constructor does not
 * receive default to empty strings, port 0 and no reconnect. ATEAReaderManager reads these values
 * to build a transport, and Equals and GetHashCode let two items describing the same device
 * compare equal.
 */
using System;


using com.draderio.lib.transport.types;
using com.draderio.lib.types;


namespace ATx88Demo
{
    public class DeviceItem
    {
        /**
         * @brief Constants
         */
        private static readonly string DEVTYPE_AT188   = "AT188";
        private static readonly string DEVTYPE_AT188NP = "AT188NP";
        private static readonly string DEVTYPE_AT388   = "AT388";
        private static readonly string DEVTYPE_ATSL    = "ATSL";
        private static readonly string DEVTYPE_ATS100  = "ATS100";
        private static readonly string DEVTYPE_ATS200  = "ATS200";
        private static readonly string DEVTYPE_ATD100  = "ATD100";
        private static readonly string DEVTYPE_ATD100N = "ATD100N";
        private static readonly string DEVTYPE_ATT739  = "ATT739";

    	private ConnectType mConnectType;

    	private DeviceType mDeviceType;

    	private string mName;

    	private string mAddress;

    	private string mMAC;

    	private int mPort;

    	private string mPassword;

        /// <summary>
        /// Read only by the network transport set-up in ATEAReaderManager.
        /// </summary>
        private bool mIsWiFiReconnect;

        /**
    	 * @brief Constructor
    	 * @param connType
    	 * @param name
    	 * @param address
    	 */
        public DeviceItem(ConnectType connType, string name, string address) {
            this.mConnectType = connType;
            // The model comes from the name, so a name containing no known fragment gives
            // DeviceType.UNKNOWN.
            this.mDeviceType = parseType(name);
            this.mName = name;
            this.mAddress = address;
            this.mMAC = "";
            this.mPort = 0;
            this.mPassword = "";
            this.mIsWiFiReconnect = false;
        }

        /**
    	 * @brief Constructor
    	 * @param connType
    	 * @param name
    	 * @param address
    	 * @param mac
    	 */
        public DeviceItem(ConnectType connType, string name, string address, string mac) {
            this.mConnectType = connType;
            this.mDeviceType = parseType(name);
            this.mName = name;
            this.mAddress = address;
            this.mMAC = mac;
            this.mPort = 0;
            this.mPassword = "";
            this.mIsWiFiReconnect = false;
        }

        /**
    	 * @brief Constructor
    	 * @param connType
    	 * @param name
    	 * @param address
    	 * @param port
    	 * @param password
    	 * @param reconnect
    	 */
        public DeviceItem(ConnectType connType, string name, string address, int port, string password, bool reconnect) {
            this.mConnectType = connType;
            this.mDeviceType = parseType(name);
            this.mName = name;
            this.mAddress = address;
            this.mMAC = "";
            this.mPort = port;
            this.mPassword = password;
            this.mIsWiFiReconnect = reconnect;
        }

        /**
    	 * @brief Constructor
    	 * @param connType
    	 * @param name
    	 * @param address
    	 * @param mac
    	 * @param port
    	 * @param password
    	 * @param reconnect
    	 */
        public DeviceItem(ConnectType connType, string name, string address, int port, string password, string mac, bool reconnect) {
            this.mConnectType = connType;
            this.mDeviceType = parseType(name);
            this.mName = name;
            this.mAddress = address;
            this.mMAC = mac;
            this.mPort = port;
            this.mPassword = password;
            this.mIsWiFiReconnect = reconnect;
        }

        /**
    	 * @brief Constructor
    	 * @param devType
    	 * @param connType
    	 * @param name
    	 * @param address
    	 * @param mac
    	 */
        public DeviceItem(DeviceType devType, ConnectType connType, string name, string address, string mac)
        {
            // This constructor keeps the given model instead of parsing the name, so among the
            // constructors it is the only way to get a type parseType never returns, such as
            // AT188EX.
            this.mConnectType = connType;
            this.mDeviceType = devType;
            this.mName = name;
            this.mAddress = address;
            this.mMAC = mac;
            this.mPort = 0;
            this.mPassword = "";
            this.mIsWiFiReconnect = false;
        }

        private DeviceType parseType(string name)
        {
            // Null or empty names return UNKNOWN before ToUpper is reached.
            if (string.IsNullOrEmpty(name) == true)
            {
                return DeviceType.UNKNOWN;
            }

            // Upper-casing makes matching case-insensitive; for example, "reader-at388-01" becomes
            // "READER-AT388-01" and yields AT388.
            name = name.ToUpper();
            // AT188NP is tested before AT188 because any name containing AT188NP also contains
            // AT188, and ATD100N is tested before ATD100 for the same reason; in the other order
            // "AT188NP-1" would yield AT188. A name such as "AT188EX-1" has no check of its own
            // and yields AT188.
            if (name.Contains(DEVTYPE_AT188NP) == true)
            {
                return DeviceType.AT188NP;
            }
            else if (name.Contains(DEVTYPE_AT188) == true)
            {
                return DeviceType.AT188;
            }
            else if (name.Contains(DEVTYPE_AT388) == true)
            {
                return DeviceType.AT388;
            }
            else if (name.Contains(DEVTYPE_ATSL) == true)
            {
                return DeviceType.ATSL;
            }
            else if (name.Contains(DEVTYPE_ATS100) == true)
            {
                return DeviceType.ATS100;
            }
            else if (name.Contains(DEVTYPE_ATS200) == true)
            {
                return DeviceType.ATS200;
            }
            else if (name.Contains(DEVTYPE_ATD100N) == true)
            {
                return DeviceType.ATD100N;
            }
            else if (name.Contains(DEVTYPE_ATD100) == true)
            {
                return DeviceType.ATD100;
            }
            else if (name.Contains(DEVTYPE_ATT739) == true)
            {
                return DeviceType.ATT739;
            }

            // Reached when no fragment matches, for example "SCANNER-01".
            return DeviceType.UNKNOWN;
        }

    	public ConnectType ConnectType {
            get { return mConnectType; }
        }

    	public DeviceType DeviceType {
            get { return mDeviceType; }
        }

    	public string DeviceName {
            get { return mName; }
        }

    	public string Address {
            get { return mAddress; }
        }

    	public int Port {
            get { return mPort; }
        }

    	public string MAC {
            get { return mMAC; }
        }

    	public string Password {
            get { return mPassword; }
        }

    	public bool IsWiFiReconnect {
            get { return mIsWiFiReconnect; }
        }

        public override bool Equals( object obj ) {
            // The argument is cast without a type check, so it must be a DeviceItem.
            DeviceItem o = (DeviceItem)obj;
            
            // MAC is compared only when this item has one: an item with an empty MAC equals any
            // item with the same type, name and address whatever that item's MAC, while an item
            // with a MAC also needs the other's MAC to match.
            if(string.IsNullOrEmpty(MAC))
            {
                return o.DeviceType == DeviceType && o.DeviceName == DeviceName && o.Address == Address;
            }
            else
            {
                return o.DeviceType == DeviceType && o.DeviceName == DeviceName && o.Address == Address && o.MAC == MAC;
            }
        }

        /// <summary>
        /// Built from the fields that Equals always compares (not MAC), so equal items hash alike.
        /// </summary>
        public override int GetHashCode() {
            return DeviceType.GetHashCode() ^ (DeviceName ?? "").GetHashCode() ^ (Address ?? "").GetHashCode();
        }

        public override string ToString()
        {
            // The output is connection type and device type, then name, MAC and address, each of
            // the last three in brackets; an item without a MAC shows "[]" in the middle slot.
            return string.Format("{0}, {1}, [{2}], [{3}], [{4}]", this.ConnectType.toString(), this.DeviceType.toString(), DeviceName, MAC, Address);
        }
    }
}
