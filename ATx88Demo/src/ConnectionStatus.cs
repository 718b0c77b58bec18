/*
 * Keeps the last two connection states set, so a reconnect attempt can be told apart from a first
 * connection attempt.
 */
using com.draderio.lib.transport.types;


namespace ATx88Demo
{
    public class ConnectionStatus
    {
        private ConnectState previous;

        private ConnectState current;

        public ConnectionStatus() {
            previous = ConnectState.DISCONNECTED;
            current = ConnectState.DISCONNECTED;
        }

        public ConnectState CurrentStatus {
            set {
                previous = current;
                current = value;

            }
        }

        public bool IsRetryToConnect {
            // True only when RECONNECT and then CONNECTING were the last two values set, in that
            // order; DISCONNECTED followed by CONNECTING gives false.
            get { return previous == ConnectState.RECONNECT && current == ConnectState.CONNECTING; }
        }
    }
}
