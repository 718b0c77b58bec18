/*
 * Sends infoType followed by any number of parameter bytes, and decodes the reply into InfoType,
 * its first byte, and InfoParam, every byte after it. A null infoParam sends infoType alone, and
 * an empty reply leaves InfoType at 0.
 */
using System;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    public class ReadTagConfig_6C : BaseMessage
    {
        public ReadTagConfig_6C(byte infoType, byte[] infoParam)
        {
            // The body size is 1 + the parameter length, so infoType 0x02 with infoParam [0x0A,
            // 0x0B] gives [0x02, 0x0A, 0x0B].
            int bodySize = 1;
            if (infoParam != null) bodySize += infoParam.Length;
            this.msgBody = new byte[bodySize];

            this.msgBody[0] = infoType;
            if (infoParam != null) Array.Copy(infoParam, 0, this.msgBody, 1, infoParam.Length);
        }

        /// Data type from controller is big-endian.
        #region ReceivedInfo

        public ReadTagConfig_6C() { }

        public ReceivedInfo ReceivedMessage
        {
            get
            {
                byte[] buff = Decode.getRxMessageData(this.rxData);
                // Null when rxData holds no decodable message data.
                if (buff == null) return null;

                return new ReceivedInfo(buff);
            }
        }

        /// <summary>
        /// For a reply [0x02, 0x0A, 0x0B], InfoType is 0x02 and InfoParam is [0x0A, 0x0B].
        /// </summary>
        public class ReceivedInfo
        {
            private byte[] buff;
            private byte infoType;
            private byte[] infoParam = null;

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

            public byte[] InfoParam
            {
                get
                {
                    // The parameter is every byte after the type; a reply of the type alone gives
                    // null, or the array cached earlier.
                    if (this.buff != null && this.buff.Length >= 2)
                    {
                        // Each read of a long enough reply allocates a fresh array, so a caller's
                        // changes to one result do not reach the next read.
                        this.infoParam = new byte[this.buff.Length - 1];
                        Array.Copy(this.buff, 1, this.infoParam, 0, this.infoParam.Length);
                    }
                    return this.infoParam;
                }
            }
        }

        #endregion
    }
}
