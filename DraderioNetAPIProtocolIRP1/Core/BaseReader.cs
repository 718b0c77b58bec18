using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

namespace Draderio.NetAPI.Core
{
    /// <summary>
    /// A reader reached through one port and spoken to in one protocol. A background thread reads
    /// frames: a reply goes to the command waiting for its message ID, any other frame is turned
    /// into a notification by the protocol and raised through OnMessageNotificationReceived.
    /// </summary>
    public class BaseReader
    {
        private readonly string readerName;
        private readonly IPort port;
        private readonly IProcess process;
        private readonly object waitLock = new object();
        private readonly object writeLock = new object();
        private readonly AutoResetEvent replied = new AutoResetEvent(false);
        private volatile IMessageNotification waiting;
        private uint waitingID;
        private Thread receiveThread;

        public event MessageNotificationReceivedHandle OnMessageNotificationReceived;

        public BaseReader(string readerName, string protocol, string portType, string connStr)
            : this(readerName, protocol, portType == "RS232" || portType == "USB" ? (IPort)new ComPort(portType, connStr) : new SocketPort(connStr))
        {
        }

        /// <summary>
        /// isModule is accepted for the test UI and changes nothing here.
        /// </summary>
        public BaseReader(string readerName, string protocol, string portType, string connStr, bool isModule)
            : this(readerName, protocol, portType, connStr)
        {
        }

        public BaseReader(string readerName, RFIDProtocol protocol, IPort port)
            : this(readerName, protocol.ToString(), port)
        {
        }

        /// <summary>
        /// A reader known by name only, without a port: it cannot connect.
        /// </summary>
        public BaseReader(string readerName)
            : this(readerName, RFIDProtocol.IRP1.ToString(), null)
        {
        }

        public BaseReader(Socket socket, string protocol)
            : this(socket.RemoteEndPoint.ToString(), protocol, new SocketPort(socket))
        {
        }

        private BaseReader(string readerName, string protocol, IPort port)
        {
            this.readerName = readerName;
            this.port = port;
            ModelNumber = "unknown";
            Type decode = Type.GetType("Draderio.NetAPI.Protocol." + protocol + ".Decode", true);
            process = (IProcess)Activator.CreateInstance(decode, true);
            process.PortType = PortType;
        }

        public string ReaderName
        {
            get { return readerName; }
        }

        public string PortType
        {
            get { return port == null ? null : port.PortType; }
        }

        /// <summary>
        /// "unknown" until the reader has been asked for its model.
        /// </summary>
        public string ModelNumber { get; protected set; }

        /// <summary>
        /// Opens the port, starts the receive thread and sends the protocol's connect message.
        /// </summary>
        public bool Connect()
        {
            if (port == null) return false;
            try
            {
                if (!port.Open()) return false;
            }
            catch (Exception ex)
            {
                Log.Debug(readerName + " connect: " + ex.Message);
                return false;
            }
            receiveThread = new Thread(ReceiveLoop) { IsBackground = true, Name = readerName + " RXD" };
            receiveThread.Start();
            if (Send(process.ConnectMessage)) return true;
            port.Close();
            return false;
        }

        /// <summary>
        /// Sends the protocol's disconnect message and closes the port.
        /// </summary>
        public void Disconnect()
        {
            if (port == null) return;
            Send(process.DisconnectMessage);
            port.Close();
        }

        public virtual bool Send(IMessage msg)
        {
            return msg != null && Send(msg, msg.Timeout);
        }

        /// <summary>
        /// Runs the command: its executing handlers (a throw there stops it), the frame, the wait
        /// for its reply unless IsReturn is off, then its executed handlers. True on status 0.
        /// </summary>
        public bool Send(IMessage msg, int timeout)
        {
            msg.PortType = PortType;
            try
            {
                msg.TrigerOnExecuting(this);
            }
            catch (Exception ex)
            {
                Util.logAndTriggerApiErr(readerName, "FF26", ex.Message, LogType.LOG_CMDTXRX);
                return false;
            }

            byte[] data = msg.TransmitterData;
            IMessageNotification reply = msg as IMessageNotification;
            bool ok;
            if (!msg.IsReturn || reply == null)
            {
                ok = Send(data);
            }
            else
            {
                lock (waitLock)
                {
                    waitingID = reply.MessageID;
                    replied.Reset();
                    waiting = reply;
                    ok = Send(data) && replied.WaitOne(timeout);
                    waiting = null;
                }
                // No reply in time is status 255.
                if (!ok) reply.StatusCode = 255;
                ok = ok && reply.StatusCode == 0;
            }

            msg.TrigerOnExecuted(this);
            return ok;
        }

        /// <summary>
        /// Writes raw bytes to the port.
        /// </summary>
        public bool Send(byte[] data)
        {
            if (port == null || data == null) return false;
            try
            {
                lock (writeLock)
                {
                    return port.Send(data);
                }
            }
            catch (Exception ex)
            {
                Log.Debug(readerName + " TXD failed: " + ex.Message);
                return false;
            }
        }

        private void ReceiveLoop()
        {
            byte[] buffer = new byte[4096];
            while (true)
            {
                int n;
                try
                {
                    n = port.Receive(buffer);
                }
                catch (Exception)
                {
                    n = 0;
                }
                if (n <= 0) return;

                byte[] chunk = new byte[n];
                Array.Copy(buffer, chunk, n);
                List<byte[]> frames;
                process.Parse(chunk, out frames);
                foreach (byte[] frame in frames)
                    Dispatch(frame);
            }
        }

        private void Dispatch(byte[] frame)
        {
            Log.Debug(readerName + " RXD:" + Util.ConvertByteArrayToHexString(frame));
            IMessageNotification reply = waiting;
            if (reply != null && process.GetMessageID(frame) == waitingID)
            {
                waiting = null;
                reply.ReceivedData = frame;
                replied.Set();
                return;
            }

            // A handler's fault must not stop the receive thread.
            try
            {
                IMessageNotification msg = process.ParseMessageNotification(frame);
                if (msg != null && OnMessageNotificationReceived != null)
                    OnMessageNotificationReceived(this, msg);
            }
            catch (Exception ex)
            {
                Log.Debug(readerName + " notification: " + ex);
            }
        }
    }
}
