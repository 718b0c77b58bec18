/*
 * Starts the reader and inventory; the body is the single data byte, and the parameterless
 * constructor sends none.
 */
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 启动读写器开始盘存
    /// </summary>
    public class StartReaderAndReading_500 : BaseMessage
    {
        public StartReaderAndReading_500(byte data)
        {
            msgBody = new byte[] { data };
        }

        public StartReaderAndReading_500()
        {

        }
    }
}
