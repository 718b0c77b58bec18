/*
 * Sends infoType followed by a parameter of any length, and decodes the reply so that QueryData
 * returns everything after its first byte. A null infoParam sends infoType alone.
 */
using System;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    public class FastReadTIDConfig_EpcLength : BaseMessage
    {
        public FastReadTIDConfig_EpcLength(byte infoType, byte[] infoParam)
        {
            // The body is one byte for infoType plus the parameter length, so a 2-byte infoParam
            // gives a 3-byte body.
            int bodySize = 1;
            if (infoParam != null) bodySize += infoParam.Length;
            this.msgBody = new byte[bodySize];

            this.msgBody[0] = infoType;
            if (infoParam != null) Array.Copy(infoParam, 0, this.msgBody, 1, infoParam.Length);
        }

        /// Data type from controller is big-endian.
        #region ReceivedInfo

        public FastReadTIDConfig_EpcLength() { }

        public ReceivedInfo ReceivedMessage
        {
            get
            {
                byte[] buff = Decode.getRxMessageData(this.rxData);
                // Returns null when rxData has no decodable message data.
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
                    // A one-byte reply gives an empty array, and each read allocates a new copy.
                    byte[] m_result = new byte[this.buff.Length - 1];
                    Array.Copy(this.buff, 1, m_result, 0, m_result.Length);
                    return m_result;
                }
            }
        }

        #endregion
    }
}
