/*
 * Writes one tag-operation setting, with a body of the parameter byte, a one-byte length and the
 * data. For parameter 0x30 it also hooks OnExecuted, so after a successful reply the reader's
 * tag-count flag follows the first data byte. ReceivedMessage decodes the reply, and QueryData
 * strips a three-byte prefix that starts with 0xFF 0xFF.
 */
using System;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    public class TagOperationConfig_6C : BaseMessage
    {
        private byte parameter;
        private byte[] pData;

        public TagOperationConfig_6C(byte parameter, byte[] pData)
        {
            this.parameter = parameter;
            this.pData = pData;

            if (pData == null)
                throw new System.ArgumentNullException();

            this.msgBody = new byte[pData.Length + 2];
            this.msgBody[0] = parameter;
            // The length byte keeps only the low 8 bits of pData.Length, so the data is expected
            // to fit in 255 bytes. 3 bytes of data give [parameter, 0x03, d0, d1, d2].
            this.msgBody[1] = (byte)pData.Length;
            Array.Copy(pData, 0, this.msgBody, 2, pData.Length);

            // TagCount setting
            if (parameter == 0x30)
                this.OnExecuted += new EventHandler(TagOperationConfig_6C_OnExecuted);
        }

        public ReceivedInfo ReceivedMessage
        {
            get
            {
                byte[] buff = Decode.getRxMessageData(this.rxData);
                if (buff == null) return null;

                return new ReceivedInfo(buff);
            }
        }

        void TagOperationConfig_6C_OnExecuted(Object sender, EventArgs e)
        {
            // A nonzero statusCode or an empty pData leaves the flag as it was; sender is cast to
            // Reader.
            if (statusCode == 0x00)
            {
                if (pData != null && pData.Length > 0)
                {
                    Reader reader = (Reader)sender;

                    // TagCount認셕篤
                    if (parameter == 0x30)
                    {
                        // Only 0x01 enables counting; any other first byte, such as 0x00 or 0x02,
                        // disables it.
                        if (pData[0] == 0x01)   // Enable
                            reader.isTagCountEnable = true;
                        else                    // Disable
                            reader.isTagCountEnable = false;
                    }
                }
            }
        }

        /// Data type from controller is big-endian.
        #region ReceivedInfo

        public TagOperationConfig_6C() { }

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
                    byte[] m_result = this.buff;
                    //no setting
                    if (this.buff.Length >= 3)
                        if (this.buff[0] == 0xFF && this.buff[1] == 0xFF)
                        {
                            m_result = new byte[this.buff.Length - 3];
                            Array.Copy(this.buff, 3, m_result, 0, m_result.Length);
                        }
                    return m_result;
                }
            }
        }

        #endregion
    }
}
