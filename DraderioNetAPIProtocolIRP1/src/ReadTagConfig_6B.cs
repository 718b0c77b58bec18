/*
 * Sends a two-byte body of infoType and infoParam. The reply is decoded into a ReceivedInfo that
 * reads the first reply byte as InfoType and the second as InfoParam.
 */
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    public class ReadTagConfig_6B : BaseMessage
    {
        public ReadTagConfig_6B(byte infoType, byte infoParam)
        {
            this.msgBody = new byte[2] { infoType, infoParam };
        }

        /// Data type from controller is big-endian.
        #region ReceivedInfo

        public ReadTagConfig_6B() { }

        public ReceivedInfo ReceivedMessage
        {
            get
            {
                byte[] buff = Decode.getRxMessageData(this.rxData);
                if (buff == null) return null;

                return new ReceivedInfo(buff);
            }
        }

        /// <summary>
        /// Keeps its own buffer instead of deriving from the core reply type, and any missing byte
        /// reads as 0.
        /// </summary>
        public class ReceivedInfo
        {
            private byte[] buff;
            private byte infoType;
            private byte infoParam;

            public ReceivedInfo(byte[] buff)
            {
                this.buff = buff;
            }

            public byte InfoType
            {
                get
                {
                    if (this.buff != null && this.buff.Length >= 1)
                    {
                        infoType = this.buff[0];
                    }
                    return infoType;
                }
            }

            public byte InfoParam
            {
                get
                {
                    // A reply [0x01] gives InfoType 0x01 and InfoParam 0, because the cached field
                    // keeps its default when the byte is absent.
                    if (this.buff != null && this.buff.Length >= 2)
                    {
                        infoParam = this.buff[1];
                    }
                    return infoParam;
                }
            }
        }

        #endregion
    }
}
