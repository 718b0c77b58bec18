/*
 * Exit code 2 means bad usage and 1 a failed connect; 0 is returned even when a command fails. The
 * handler is attached before Connect so that frames arriving while connecting are printed too.
 * OnNotification runs on the reader's receive thread, not on the main thread.
 */
using System;
using System.Threading;
using Draderio.NetAPI.Core;
using Draderio.NetAPI.Protocol.IRP1;

namespace Example
{
    /// <summary>
    /// Connects a Reader, prints what it probed, sends one query and one configuration, then reads
    /// tags for a few seconds, or upgrades the firmware instead. Usage: Example PORTTYPE CONNSTR
    /// [--upgrade FILE [--arm9]], e.g. Example TCP 127.0.0.1:5084.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: Example TCP HOST:PORT | RS232 DEVICE,BAUD | USB DEVICE,BAUD [--upgrade FILE [--arm9]]");
                return 2;
            }

            Reader reader = new Reader("reader1", args[0], args[1]);
            reader.OnMessageNotificationReceived += OnNotification;
            if (!reader.Connect())
            {
                Console.WriteLine("Connect to {0} {1} failed", args[0], args[1]);
                return 1;
            }
            // ModelNumber stays "unknown" unless Connect obtained the model from the reader.
            Console.WriteLine("Model: {0}; RSSI: {1}; UTC: {2}; tag count: {3}", reader.ModelNumber, reader.IsRssiEnable, reader.IsUtcEnable, reader.IsTagCountEnable);

            SysQuery_500 query = new SysQuery_500(0x01, 0x02);
            bool ok = reader.Send(query);
            // ReceivedMessage is null when no reply data arrived; Print then shows an empty data
            // field, because a null array converts to "".
            Print("SysQuery_500", ok, query, query.ReceivedMessage == null ? null : query.ReceivedMessage.QueryData);

            PowerParamConfig_500 power = new PowerParamConfig_500(0x01, new byte[] { 0x00, 0x1E });
            ok = reader.Send(power);
            Print("PowerParamConfig_500", ok, power, power.ReceivedMessage == null ? null : power.ReceivedMessage.QueryData);

            int upgrade = Array.IndexOf(args, "--upgrade");
            // The test is > 0 because index 0 is always the port type. The file name is the next
            // argument, and its absence throws.
            if (upgrade > 0)
            {
                // The ARM9 file name must match XC-…svnNNN_upg.
                BaseMessage firmware = Array.IndexOf(args, "--arm9") > 0 ? (BaseMessage)new FirmwareUpgrade_ARM9(args[upgrade + 1]) : new FirmwareUpgrade_800(args[upgrade + 1]);
                ok = reader.Send(firmware);
                Print(firmware.MsgType, ok, firmware, null);
            }
            else
            {
                // Without waiting for a reply the tag reports go to OnNotification.
                reader.Send(new ReadTag(0x01, false) { IsReturn = false });
                // The main thread only sleeps here while tag reports are printed on the receive
                // thread; Disconnect follows.
                Thread.Sleep(3000);
            }
            reader.Disconnect();
            return 0;
        }

        static void Print(string name, bool ok, BaseMessage msg, byte[] data)
        {
            // The status is 255 when no reply came in time.
            Console.WriteLine("{0}: {1}, status {2}, {3}, data {4}", name, ok ? "ok" : "failed", msg.StatusCode, msg.ErrInfo, Util.ConvertByteArrayToHexString(data));
        }

        static void OnNotification(BaseReader reader, IMessageNotification msg)
        {
            RXD_TagData tag = msg as RXD_TagData;
            if (tag == null)
            {
                Console.WriteLine("Notification {0}, status {1}", msg.GetMessageType(), msg.StatusCode);
                return;
            }
            RXD_TagData.ReceivedInfo info = tag.ReceivedMessage;
            // EPC is shown when present, otherwise TID.
            Console.WriteLine("Tag {0} {1} antenna {2} RSSI {3} count {4}", info.TagType, Util.ConvertByteArrayToHexString(info.EPC ?? info.TID),
                info.Antenna, Util.ConvertByteArrayToHexString(info.RSSI), info.ReadCount);
        }
    }
}
