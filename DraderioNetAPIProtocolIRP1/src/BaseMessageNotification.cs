/*
 * Base class for received notifications that are decoded rather than sent. The constructor derives
 * msgType from the class name the same way outgoing messages do. Status, EPC, index, password and
 * error text are all read from the raw frame placed in ReceivedData.
 * Decode.ParseMessageNotification builds notification objects with Activator.CreateInstance, which
 * needs a parameterless constructor, then assigns the frame and reads StatusCode. Unlike the
 * outgoing base class, it holds no reader, builds no frame, and MessageID has no fallback to
 * msgType.
 */
using System;
using Draderio.NetAPI.Core;


namespace Draderio.NetAPI.Protocol.IRP1
{
    public abstract class BaseMessageNotification:MessageFrame, IMessageNotification
    {
        /// <summary>
        /// 指令ID， 传送时使用的结构
        /// </summary>
        protected UInt32 msgID;

        /// <summary>
        /// 执行指令时触发
        /// </summary>
        protected event EventHandler OnExecuting;

        /// <summary>
        /// 指令执行终了时抛出
        /// </summary>
        protected event EventHandler OnExecuted;

        /// <summary>
        /// 回传的消息内容
        /// </summary>
        protected byte[] rxData = null;

        /// <summary>
        /// 回传的消息状态
        /// </summary>
        protected Int32 statusCode = -1;

        /// <summary>
        /// 返回的状态消息
        /// </summary>
        protected string errInfo = "";

        /// <summary>
        /// The type name after the last dot is the key into MessageType.msgClass; unknown names
        /// leave msgType at 0.
        /// </summary>
        public BaseMessageNotification()
        {
            String name = GetMessageType();
            name = name.Substring(name.LastIndexOf('.') + 1);
            
            if (MessageType.msgClass.ContainsKey(name))
            {
                msgType = MessageType.msgClass[name];

                // Codes above 0xFF are divided by 0x100 unless the quotient is 0x09, so 0x0905
                // stays two bytes wide and StatusCode reads offset 4 for it.
                if (msgType > 0x00ff && (msgType / 0x0100) != (0x09))//特殊指令集类型
                    msgType = msgType / 0x0100;
            }
            
        }
        #region IMessageNotification 成员
        /// <summary>
        /// 回傳的資料 (通知訊息時使用)
        /// </summary>
        public byte[] ReceivedData
        {
            get
            {
                return this.rxData;
            }
            set
            {
                this.rxData = value;
            }
        }
        /// <summary>
        /// 指令代碼
        /// </summary>
        public UInt32 MessageID
        {
            get
            {
                // Returns msgID as stored; nothing in this class assigns it, so it stays 0 unless
                // a subclass sets it.
                return msgID;
            }
        }

        /// <summary>
        /// ECP回傳狀態碼
        /// </summary>
        public Int32 StatusCode
        {
            get
            {
                // The status byte follows the length and command: index 3, or index 4 for two-byte
                // commands. Frames under 6 bytes keep the stored value, initially -1.
                if (this.rxData != null && this.rxData.Length >= 6)
                {
                    statusCode = this.rxData[3];
                    if (this.msgType > 0x0100)//特殊指令集类型
                        statusCode = this.rxData[4];
                }
                return statusCode;
            }
            set
            {
                this.statusCode = value;
            }
        }

        /// <summary>
        /// EPC value
        /// </summary>
        public Byte[] EPC_Value
        {
            get
            {
                Byte[] buff=null;
                // Only statuses 255 and 100 return EPC: two bytes at offset 4, provided the frame
                // has at least 8 bytes.
                if (StatusCode == 255 || StatusCode == 100)
                {
                    if (rxData.Length < 8) return null;
                    buff = new Byte[2];
                    System.Array.Copy(this.rxData, 4, buff, 0, 2);
                }
                return buff;
            }
        }

        /// <summary>
        /// Index value
        /// </summary>
        public Byte[] Index_Value
        {
            get
            {
                Byte[] buff = null;
                // Two bytes at offset 6, which needs at least 10 frame bytes.
                if (StatusCode == 255 || StatusCode == 100)
                {
                    if (rxData.Length < 10) return null;
                    buff = new Byte[2];
                    System.Array.Copy(this.rxData, 6, buff, 0, 2);
                }
                return buff;
            }
        }

        /// <summary>
        /// PassWord value
        /// </summary>
        public Byte[] PassWord
        {
            get
            {
                Byte[] buff = null;
                // Four bytes at offset 8, which needs at least 14 frame bytes.
                if (StatusCode == 255 || StatusCode == 100)
                {
                    if (rxData.Length < 14) return null;
                    buff = new Byte[4];
                    System.Array.Copy(this.rxData, 8, buff, 0, 4);
                }
                return buff;
            }
        }

        /// <summary>
        /// 取得錯誤代碼之字串
        /// </summary>
        public string ErrInfo
        {
            get
            {
                // Here errInfo starts as an empty string, so status 0 returns "" until a non-zero
                // status has set a message.
                if (this.StatusCode != 0)
                {
                    string sC = this.StatusCode.ToString("X2");
                    if (ErrInfoList.ErrDictionary.ContainsKey(sC))
                        errInfo = ErrInfoList.ErrDictionary[sC].ErrMsg;
                    else
                        errInfo = sC;

                }
                return errInfo;
            }

        }

        /// <summary>
        /// 取得訊息類型名稱
        /// </summary>
        public string MsgType
        {
            get
            {
                string name = GetMessageType();
                if (name.Length > 0) name = name.Substring(name.LastIndexOf('.') + 1);
                return name;
            }
        }

        public string GetMessageType()
        {
            return this.GetType().ToString();
        }

        /// <summary>
        /// 將 message 轉為 XML 字串
        /// </summary>
        /// <returns>String</returns>
        public string ToXml()
        {
            // Not virtual and always returns an empty string.
            return "";
        }

        /// <summary>
        /// Clone this
        /// </summary>
        /// <returns>IMessageNotification</returns>
        public IMessageNotification Clone() { return (IMessageNotification)this.MemberwiseClone(); }
        #endregion

        /// <summary>
        /// Always null in this class.
        /// </summary>
        public ReceivedInfo ReceivedMessage { get { return null; } }

    }
}
