/*
 * Queries one tag-operation setting by sending the parameter byte followed by 0x00. For parameter
 * 0x30 it hooks OnExecuted, which after a successful reply reads QueryData and sets the reader's
 * tag-count flag from the third byte. QueryData strips a three-byte prefix that starts with 0xFF
 * 0xFF, and otherwise returns the reply unchanged.
 */
using System;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    public class TagOperationQuery_6C : BaseMessage
    {
        private byte parameter;

        public TagOperationQuery_6C(byte parameter)
        {
            this.msgBody = new byte[2];
            this.msgBody[0] = parameter;
            this.msgBody[1] = 0x00;

            this.parameter = parameter; // a ref for result setting

            // TagCount setting
            if (parameter == 0x30)
                this.OnExecuted += new EventHandler(TagOperationQuery_6C_OnExecuted);
        }

        void TagOperationQuery_6C_OnExecuted(Object sender, EventArgs e)
        {
            if (statusCode == 0x00)
            {
                byte[] data = ReceivedMessage.QueryData;
                if (data != null && data.Length > 0)
                {
                    Reader reader = (Reader)sender;

                    // TagCount認셕篤
                    if (parameter == 0x30 && data.Length >= 3)
                    {
                        if (data[2] == 0x02)
                            reader.isTagCountEnable = true;
                        else
                            reader.isTagCountEnable = false;
                    }
                }
            }
        }

        /// Data type from controller is big-endian.
        #region ReceivedInfo

        public TagOperationQuery_6C() { }

        public ReceivedInfo ReceivedMessage
        {
            get
            {
                byte[] buff = Decode.getRxMessageData(this.rxData);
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
