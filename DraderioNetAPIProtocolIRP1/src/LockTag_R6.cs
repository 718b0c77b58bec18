/*
 * Builds a message body that holds only antenna bytes, either one byte or a whole antenna array.
 * The tag-ID overloads also store a tag ID with its memory bank and subscribe the inherited
 * selectTag handler to OnExecuting.
 */
using System;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    public class LockTag_R6 : BaseMessage
    {
        public LockTag_R6(byte[] antenna)
            : this(antenna[0])
        {
            // The single-byte constructor leaves a one-byte body, so the copy from it moves zero
            // bytes and the new body is exactly the antenna array; antennas {1, 2} give the body
            // {1, 2}.
            if (antenna.Length > 1)
            {
                byte[] msgBodytmp = new byte[antenna.Length - 1 + msgBody.Length];
                Array.Copy(antenna, 0, msgBodytmp, 0, antenna.Length);
                Array.Copy(msgBody, 1, msgBodytmp, 2, msgBody.Length - 1);
                msgBody = msgBodytmp;
            }
        }

        public LockTag_R6(byte[] antenna, byte[] tagID, MemoryBank tagIDType)
            : this(antenna)
        {
            selectId = tagID;
            this.tagIDType = tagIDType;

            OnExecuting += new EventHandler(selectTag);
        }

        public LockTag_R6(byte antenna)
        {
            msgBody = new byte[1];
            msgBody[0] = antenna;
        }

        public LockTag_R6(byte antenna, byte[] tagID, MemoryBank tagIDType)
            :
            this(antenna)
        {
            selectId = tagID;
            this.tagIDType = tagIDType;

            OnExecuting += new EventHandler(selectTag);
        }

        public LockTag_R6()
        {
        }

        ~LockTag_R6()
        {
            // Removing a new delegate works because delegates for the same method and target
            // compare equal; if no tag-ID constructor ran, nothing was added and the removal does
            // nothing.
            OnExecuting -= new EventHandler(selectTag);
        }
    }
}
