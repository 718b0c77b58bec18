/*
 * Carries a single transport ConnectState as event data, and ToString prints just that state.
 */
using System;
using com.draderio.lib.transport.types;


namespace ATx88Demo {
    public class ConnectionStateChangedEventArgs : EventArgs {
        private ConnectState m_connState;

        /**
         * @brief Constructor
         * @param state
         */
        public ConnectionStateChangedEventArgs( ConnectState state ) {
            m_connState = state;
        }

        public ConnectState ConnectState {
            get { return m_connState; }
        }

        public override string ToString() {
            return string.Format("{0}", m_connState);
        }
    }
}
