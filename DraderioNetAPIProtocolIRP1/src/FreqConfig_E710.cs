/*
 * E710 counterpart of the frequency configuration message: the caller's array becomes the body,
 * and null is rejected.
 */
using System;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    public class FreqConfig_E710 : BaseMessage
    {
        public FreqConfig_E710(byte[] infoParam)
        {
            if (infoParam == null)
                throw new ArgumentNullException();

            msgBody = infoParam;
        }

        public FreqConfig_E710()
        {
        }
    }
}
