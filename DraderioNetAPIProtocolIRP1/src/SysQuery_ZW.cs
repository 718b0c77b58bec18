/*
 * Builds the two-byte body of a .ZW data query command for one parameter. The reply is decoded
 * from rxData and exposed through a nested ReceivedInfo, whose QueryData returns the buffer held
 * by its base class.
 */
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /*-----------------------------------------------------------------------------------
            .ZW Data Query Command
    -----------------------------------------------------------------------------------*/
    public class SysQuery_ZW : BaseMessage
    {
        public SysQuery_ZW(byte  parameter)
        {
            // Only the first byte is set, and the second keeps the array default of zero, so every
            // query body is [parameter, 0].
            msgBody = new byte[2];

            //- System Query Parameters
            msgBody[0] = parameter;
        }

        //------------------------------------------------
        // Received Message data
        //------------------------------------------------
        public ReceivedInfo ReceivedMessage
        {
            get
            {
                byte[] buff = Decode.getRxMessageData(rxData);
                // When decoding yields null, callers get null instead of a ReceivedInfo and must
                // check it before reading QueryData.
                if(buff == null) return null;

                return new ReceivedInfo(buff);
            }
        }

        ~SysQuery_ZW()
        {
        }

        //------------------------------------------------
        // Received Message
        //------------------------------------------------
        public class ReceivedInfo : Draderio.NetAPI.Core.ReceivedInfo
        {
            public ReceivedInfo(byte[] buff)
            : base(buff)
            { }

            //------------------------------------------------
            // Query Result Getters
            //------------------------------------------------
            public byte[] QueryData
            {
                get
                {
                    return buff;
                }
            }
        }
    };
}
