/*
 * Builds a body of the tag ID bytes followed directly by the mask bytes, with no length field
 * between them; a null array for either throws ArgumentNullException.
 */
using System;

namespace Draderio.NetAPI.Protocol.IRP1
{
    public class IDFilter_6B : BaseMessage
    {
        public IDFilter_6B(byte[] tagID, byte[] tagMask)
        {
            if (tagID == null || tagMask == null)
                throw new System.ArgumentNullException();

            this.msgBody = new byte[tagID.Length + tagMask.Length];
            Array.Copy(tagID, 0, this.msgBody, 0, tagID.Length);
            Array.Copy(tagMask, 0, this.msgBody, tagID.Length, tagMask.Length);
        }

        public IDFilter_6B() { }
    }
}
