/*
 * Requests system status with a body of the parameter byte followed by all pData bytes. Null pData
 * throws, and an empty array gives a one-byte body, so (2, {}) gives 02.
 */
using System;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 获取系统状态
    /// </summary>
    public class SysCheck_800 : BaseMessage
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="parameter">参数</param>
        /// <param name="pData">数据</param>
        public SysCheck_800(byte parameter, byte[] pData)
        {
            if (pData == null)
                throw new ArgumentNullException();

            msgBody = new byte[pData.Length + 1];
            msgBody[0] = parameter;
            Array.Copy(pData, 0, msgBody, 1, pData.Length);
        }

        public SysCheck_800()
        {
        }
    }
}
