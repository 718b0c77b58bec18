/*
 * Maps a reply status, written as two upper-case hex digits, to its text. A code not in the table
 * has no entry, and the dictionary indexer throws for it, so a lookup of an unknown status should
 * use TryGetValue.
 */
using System.Collections.Generic;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// Text of the reply status codes, keyed by two-digit upper-case hex.
    /// </summary>
    public static class ErrInfoList
    {
        public class ErrInfo
        {
            public ErrInfo(string errMsg)
            {
                ErrMsg = errMsg;
            }

            public string ErrMsg { get; private set; }
        }

        /// <summary>
        /// "FF" matches status 255, which BaseReader.Send sets when no reply arrives;
        /// 255.ToString("X2") is "FF".
        /// </summary>
        public static readonly Dictionary<string, ErrInfo> ErrDictionary = new Dictionary<string, ErrInfo>
        {
            { "01", new ErrInfo("Unsupported command") },
            { "02", new ErrInfo("Invalid parameter") },
            { "03", new ErrInfo("Operation failed") },
            { "04", new ErrInfo("No tag found") },
            { "05", new ErrInfo("Tag write failed") },
            { "06", new ErrInfo("Wrong access password") },
            { "07", new ErrInfo("Tag memory locked") },
            { "08", new ErrInfo("Reader busy") },
            { "09", new ErrInfo("Firmware packet rejected") },
            { "FF", new ErrInfo("No reply from the reader") },
        };
    }
}
