namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// GPI 查询；body is the input number. Decode sends it on connect and disconnect.
    /// </summary>
    public class Gpi_800 : BaseMessage
    {
        public Gpi_800(byte gpi)
        {
            msgBody = new byte[] { gpi };
        }

        public Gpi_800()
        {
        }
    }
}
