using System;
using System.Diagnostics;
using System.Text;

namespace Draderio.NetAPI.Core
{
    public enum LogType
    {
        LOG_CMDTXRX
    }

    /// <summary>
    /// Debug log through System.Diagnostics.Trace (silent unless a trace listener is configured).
    /// </summary>
    public static class Log
    {
        public static void Debug(string text)
        {
            Trace.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + text);
        }
    }

    public static class Util
    {
        /// <summary>
        /// Upper-case hex without separators; null gives "".
        /// </summary>
        public static string ConvertByteArrayToHexString(byte[] data)
        {
            if (data == null) return "";
            StringBuilder sb = new StringBuilder(data.Length * 2);
            foreach (byte b in data) sb.Append(b.ToString("X2"));
            return sb.ToString();
        }

        public static void logAndTriggerApiErr(string readerName, string errCode, string errText, LogType type)
        {
            Log.Debug(string.Format("{0} {1} [{2}] {3}", readerName, type, errCode, errText));
        }
    }
}
