/*
 * Sends infoType and infoParam as a two-byte body. ReceivedMessage decodes rxData, and its
 * QueryData returns the reply without its first byte.
 */
using System;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    public class ReadUnfixedTidConfig_6C : BaseMessage
    {
        public ReadUnfixedTidConfig_6C(byte infoType, byte infoParam)
        {
            this.msgBody = new byte[2] { infoType, infoParam };
        }

        /// Data type from controller is big-endian.
        #region ReceivedInfo

        public ReadUnfixedTidConfig_6C() { }

        public ReceivedInfo ReceivedMessage
        {
            get
            {
                byte[] buff = Decode.getRxMessageData(this.rxData);
                // Null when no message data can be decoded, so QueryData is reached only through a
                // non-null result.
                if (buff == null) return null;

                return new ReceivedInfo(buff);
            }
        }

        public class ReceivedInfo : Core.ReceivedInfo
        {
            public ReceivedInfo(byte[] buff)
                : base(buff)
            {

            }

            public byte[] QueryData
            {
                get
                {
                    // Needs a reply of at least one byte; [0x01, 0xAA, 0xBB] gives [0xAA, 0xBB],
                    // copied into a new array on every read.
                    byte[] m_result = new byte[this.buff.Length - 1];
                    Array.Copy(this.buff, 1, m_result, 0, m_result.Length);
                    return m_result;
                }
            }
        }

        #endregion
    }
}
