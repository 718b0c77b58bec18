namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// EPC Gen2 memory banks.
    /// </summary>
    public enum MemoryBank : byte
    {
        Reserved = 0,
        EPC = 1,
        TID = 2,
        User = 3
    }

    /// <summary>
    /// GB tag memory areas: tag information, coding, security and user.
    /// </summary>
    public enum GBMemoryBank : byte
    {
        Information = 0,
        Code = 1,
        Security = 2,
        User = 3
    }
}
