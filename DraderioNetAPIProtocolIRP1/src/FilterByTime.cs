/*
 * Builds a time-filter message whose first byte is opType: 0x00 and 0x02 append the time bytes,
 * 0x01 sends opType alone, and any other value assigns no body here. Only 0x02 hooks OnExecuted,
 * which turns on the reader's tag-count flag once the command succeeds.
 */
using System;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    public class FilterByTime : BaseMessage
    {
        public FilterByTime(byte opType, byte[] time)
        {
            if (opType == 0x00)
            {
                if (time == null) throw new System.ArgumentNullException();
                this.msgBody = new byte[1 + time.Length];
                this.msgBody[0] = opType;
                Array.Copy(time, 0, this.msgBody, 1, time.Length);
            }

            else if (opType == 0x01)
            {
                this.msgBody = new byte[1] { opType };
            }

            else if (opType == 0x02)
            {
                if (time == null) throw new System.ArgumentNullException();
                this.msgBody = new byte[1 + time.Length];
                this.msgBody[0] = opType;
                Array.Copy(time, 0, this.msgBody, 1, time.Length);

                this.OnExecuted += new EventHandler(FilterByTime_OnExecuted);
            }
        }

        void FilterByTime_OnExecuted(Object sender, EventArgs e)
        {
            // Runs after execution, and a nonzero statusCode leaves the flag unchanged. The sender
            // must be a Reader, or the cast throws.
            if (statusCode == 0x00)
            {
                Reader reader = (Reader)sender;
                reader.isTagCountEnable = true; // we do not known whether receiving tag number is limited or not
            }
        }

        public FilterByTime() { }
    }
}
