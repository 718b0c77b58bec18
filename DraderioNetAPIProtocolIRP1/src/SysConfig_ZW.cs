/*
 * Builds the body of a .ZW data setting command as a parameter byte, a length byte and the data
 * bytes. Reply bytes decoded from rxData are wrapped in a nested ReceivedInfo, whose QueryData
 * returns the buffer held by its base class; read ReceivedMessage only once rxData holds a reply.
 */
using System;

using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /*-----------------------------------------------------------------------------------
            .ZW Data Setting Command
    -----------------------------------------------------------------------------------*/
    public class SysConfig_ZW : BaseMessage
    {
        public SysConfig_ZW(byte parameter, byte[] pData)
        {
            // Null data is rejected before any body is allocated, so msgBody is never left
            // half-built.
            if (pData == null) throw new System.ArgumentNullException();

            // Two header bytes come before the data, so 3 data bytes give a 5-byte body
            // [parameter, 3, d0, d1, d2].
            msgBody = new byte[pData.Length + 2];

            //- Reader System Config Parameters
            msgBody[0] = parameter;
            msgBody[1] = (byte)pData.Length;
            Array.Copy(pData, 0, msgBody, 2, pData.Length);
        }

        //------------------------------------------------
        // Received Message data
        //------------------------------------------------
        public ReceivedInfo ReceivedMessage
        {
            get
            {
                byte[] buff = Decode.getRxMessageData(rxData);
                // When decoding yields null, ReceivedMessage is null rather than an empty
                // ReceivedInfo, so check it before reading QueryData.
                if (buff == null) return null;

                return new ReceivedInfo(buff);
            }
        }

        ~SysConfig_ZW()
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
