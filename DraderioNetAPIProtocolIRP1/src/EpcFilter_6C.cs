/*
 * Builds the body of an EPC filter message. opType 0x00 carries the EPC data followed directly by
 * the mask, and any other opType sends the opType byte alone.
 */
using System;

namespace Draderio.NetAPI.Protocol.IRP1
{
    public class EpcFilter_6C : BaseMessage
    {
        public EpcFilter_6C(byte opType, byte[] epcData, byte[] epcMask)
        {
            if (opType == 0x00)
            {
                if (epcData == null || epcMask == null) throw new System.ArgumentNullException();
                this.msgBody = new byte[1 + epcData.Length + epcMask.Length];
                this.msgBody[0] = opType;
                Array.Copy(epcData, 0, this.msgBody, 1, epcData.Length);
                // The mask starts right after the data, and no length field marks where it begins.
                Array.Copy(epcMask, 0, this.msgBody, epcData.Length + 1, epcMask.Length);
            }
            else
            {
                this.msgBody = new byte[1] { opType };
            }
        }

        public EpcFilter_6C() { }
    }
}
