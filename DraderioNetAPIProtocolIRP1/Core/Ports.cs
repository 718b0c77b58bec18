/*
 * Provides the two port kinds BaseReader can use: a TCP socket and a serial device. Open connects
 * or opens the port, and Send writes one whole buffer. Receive blocks for the next bytes, and
 * Close releases the handle. BaseReader's receive loop treats either a 0 from Receive or a throw
 * as the end and stops.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;

namespace Draderio.NetAPI.Core
{
    /// <summary>
    /// A connected socket: one dialled from "host:port", or one the caller already accepted.
    /// </summary>
    public class SocketPort : IPort
    {
        private readonly string connStr;
        private Socket socket;

        public SocketPort(string connStr)
        {
            this.connStr = connStr;
        }

        public SocketPort(Socket socket)
        {
            this.socket = socket;
        }

        public string PortType
        {
            get { return "TCP"; }
        }

        public bool Open()
        {
            // A port is dialled only when there is no socket or it has dropped; an accepted socket
            // that is still connected is used as it is.
            if (socket == null || !socket.Connected)
            {
                // The port is taken after the last colon, so "host:5084" gives host "host" and
                // port 5084. Without a colon, the index is -1 and Substring throws.
                int colon = connStr.LastIndexOf(':');
                TcpClient client = new TcpClient();
                client.Connect(connStr.Substring(0, colon), int.Parse(connStr.Substring(colon + 1)));
                socket = client.Client;
            }
            return socket.Connected;
        }

        public void Close()
        {
            if (socket == null) return;
            // Shutdown throws on a socket that is already disconnected; ignoring that lets Close
            // still run.
            try { socket.Shutdown(SocketShutdown.Both); } catch (SocketException) { }
            socket.Close();
        }

        public bool Send(byte[] data)
        {
            // True only when the whole buffer was accepted in one call.
            return socket.Send(data) == data.Length;
        }

        public int Receive(byte[] buffer)
        {
            return socket.Receive(buffer);
        }
    }

    /// <summary>
    /// A serial port, "RS232" or a USB serial device ("USB"), from "device,baud".
    /// </summary>
    public class ComPort : IPort
    {
        private readonly string portType;
        private readonly SerialPort port;
        private Stream stream;

        public ComPort(string portType, string connStr)
        {
            this.portType = portType;
            string[] parts = connStr.Split(',');
            // Without ",baud" the rate is 115200.
            port = new SerialPort(parts[0], parts.Length > 1 ? int.Parse(parts[1]) : 115200);
        }

        public string PortType
        {
            get { return portType; }
        }

        public bool Open()
        {
            try
            {
                port.Open();
                stream = port.BaseStream;
            }
            catch (IOException)
            {
                // Mono cannot set the modem lines of a pseudo-terminal, so such a device is
                // opened as a plain file.
                stream = new FileStream(port.PortName, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            }
            // Any exception other than IOException propagates to the caller, and
            // BaseReader.Connect turns it into false.
            return true;
        }

        public void Close()
        {
            stream.Close();
            port.Close();
        }

        public bool Send(byte[] data)
        {
            stream.Write(data, 0, data.Length);
            stream.Flush();
            return true;
        }

        public int Receive(byte[] buffer)
        {
            // Read returns 0 at end of stream, which ends BaseReader's receive loop.
            return stream.Read(buffer, 0, buffer.Length);
        }
    }
}
