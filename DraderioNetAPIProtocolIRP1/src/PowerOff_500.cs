/*
 * Power-off message that, when executed, marks the sending Reader as stopping tag reading, but
 * only if isReturn is true at that moment.
 */
using System;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 实现关闭设备
    /// </summary>
    internal class PowerOff_500 : BaseMessage
    {
        /// <summary>
        /// 构造函数，构造关闭设备信息
        /// </summary>
        public PowerOff_500()
        {
            OnExecuting += new EventHandler(PowerOff_500_OnExecuting);
        }

        /// <summary>
        /// 重写MsgExecuting委托，将READER类标识为执行关机动作
        /// </summary>
        /// <param name="sender">消息对象</param>
        /// <param name="e">事件参数</param>
        private void PowerOff_500_OnExecuting(object sender, EventArgs e) {
            // Checked when the event fires, not at construction; sender must be a Reader or the
            // cast throws.
            if (isReturn)
                ((Reader)sender).isStopReadTag = true;
        }

        ~PowerOff_500() {
            // Removal with a new delegate still matches, since delegates compare equal by target
            // and method.
            OnExecuting -= new EventHandler(PowerOff_500_OnExecuting);
        }
    }
}
