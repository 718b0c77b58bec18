/*
 * Queries baseband working parameters with a caller-supplied body and exposes the reply through a
 * nested ReceivedInfo whose QueryData is the whole decoded reply.
 */
using System;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 实现基频工作参数查询
    /// </summary>
    public class FreqQuery_500 : BaseMessage
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="infoParam">工作参数</param>
        public FreqQuery_500(byte[] infoParam)
        {
            // Null is rejected, but an empty array is accepted and sent as an empty body.
            if (infoParam == null)
                throw new ArgumentNullException();

            msgBody = infoParam;
        }

        public FreqQuery_500()
        {

        }
        
        /// <summary>
        /// 设备返回报文
        /// </summary>
        public ReceivedInfo ReceivedMessage
        {
            get
            {
                // Null from Decode.getRxMessageData means ReceivedMessage is null.
                byte[] buff = Decode.getRxMessageData(rxData);
                return buff != null ? new ReceivedInfo(buff) : null;
            }
        }

        /// <summary>
        /// 自定义设备返回报文格式
        /// </summary>
        new public class ReceivedInfo : Draderio.NetAPI.Core.ReceivedInfo
        {
            public ReceivedInfo(byte[] buff) : base(buff)
            {

            }

            public byte[] QueryData
            {
                get
                {
                    // No leading byte is removed here; the base buff array itself is returned, not
                    // a copy.
                    return buff;
                }
            }
        }
    }
}
