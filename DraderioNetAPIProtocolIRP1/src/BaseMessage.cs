/*
 * Base class for outgoing reader commands. It resolves its command code from the concrete class
 * name and builds the transmit frame from that code and the body bytes. It also decodes the status
 * and fields of the reply placed in ReceivedData. A frame is two length bytes, a one- or two-byte
 * command, the body and a CRC16 over all of these; the frame is escaped for RS232 and USB ports.
 * Executing and executed notifications arrive through the IMessage trigger methods. The executing
 * one also records the reader in a static field shared by every message, and the reader getter
 * falls back to that field.
 */
using System;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    public abstract class BaseMessage:MessageFrame, IMessage, IMessageNotification
    {
        /// <summary>
        /// 命令集ID
        /// </summary>
        protected UInt32 msgID;

        /// <summary>
        /// port类型
        /// </summary>
        protected string portType;

        /// <summary>
        /// 返回的状态消息
        /// </summary>
        protected string errInfo;

        /// <summary>
        /// 执行指令时触发
        /// </summary>
        protected event EventHandler OnExecuting;

        /// <summary>
        /// 指令执行完成时触发
        /// </summary>
        protected event EventHandler OnExecuted;

        /// <summary>
        /// 读写装置
        /// </summary>
        protected Reader _reader;
        /// <summary>
        /// Shared by every message instance: TrigerOnExecuting stores the last non-null reader
        /// here, and the reader getter of any message without its own reader falls back to it.
        /// </summary>
        protected static Reader lastReader;

        /// <summary>
        /// 0x0A / 0x8A 命令 LoadKey, Kill_C, KillWCRC, TagLock, SetBlockFull, BreakPercent 执行时使用
        /// </summary>
        protected byte[] selectId = null;

        /// <summary>
        /// select tag
        /// </summary>
        protected MemoryBank tagIDType;

        /// <summary>
        /// select tag
        /// </summary>
        protected GBMemoryBank gbtagIDType;
        /// <summary>
        /// Passed unchanged, together with selectId and gbtagIDType, to GB_SelectTag.select in
        /// gbselectTag.
        /// </summary>
        protected byte target;
        protected byte rule;
        protected uint selptr;

        /// <summary>
        /// 设定命令预设为有返回,对于RFIDInterface强制下"X"指令不反回
        /// </summary>
        protected bool isReturn = true;

        /// <summary>
        /// 指令发送要求返回的等待时间(msec)
        /// </summary>
        protected Int32 timeout = 1000;

        /// <summary>
        /// 回传的消息内容
        /// </summary>
        protected byte[] rxData = null;

        /// <summary>
        /// 回传的消息状态
        /// </summary>
        protected Int32 statusCode = -1;

        /// <summary>
        /// 传送的消息内容
        /// </summary>
        protected byte[] txData = null;

        /// <summary>
        /// Looks up the command code by the class's short name, which is the text after the last
        /// dot of the full type name. A name missing from MessageType.msgClass leaves msgType at
        /// its default of 0.
        /// </summary>
        public BaseMessage()
        {
            String name = GetMessageType();
            name = name.Substring(name.LastIndexOf('.') + 1);
            if (MessageType.msgClass.ContainsKey(name))
            {
                msgType = MessageType.msgClass[name];

                // Codes above 0xFF are divided by 0x100 unless that quotient is 0x09. So 0x1203
                // becomes 0x12, while 0x0905 stays whole and is later sent as two command bytes.
                if (msgType > 0x00ff && (msgType / 0x0100) != (0x09))//特殊指令集类型
                    msgType = msgType / 0x0100;
            }
            
        }

        #region IMessage 成员

        /// <summary>
        /// 設定指令執行完是否要接收回傳物件(預設有接收, true)
        /// </summary>
        public bool IsReturn
        {
            get
            {
                return this.isReturn;
            }
            set
            {
                this.isReturn = value;
            }
        }

        /// <summary>
        /// 读写装置
        /// </summary>
        public Reader reader
        {
            get
            {
                // Once a non-null lastReader has been cached here, later changes to lastReader no
                // longer affect this message; while both are null, each read checks again.
                if (_reader == null) _reader= lastReader;
                return _reader;
            }
            set
            {
                this._reader = value;
            }
        }


        /// <summary>
        /// 設定指令執行後等待其回應的最大時間，單位千分之一秒(預設1000)
        /// 當回應時間超過此時間將進入Undefined_Receive_Timeout 事件中。
        /// 如果設定值小於等於0 則永遠不會進入該事件。
        /// </summary>
        public int Timeout
        {
            get
            {
                return this.timeout;
            }
            set
            {
                this.timeout = value;
            }
        }

        /// <summary>
        /// Get 由此Message轉出可傳輸的格式，Set為此Message為返回的資料時，放置資料的攔位
        /// </summary>
        public Byte[] TransmitterData
        {
            // Rebuilds the frame on every read and also stores it in txData. Example: one-byte
            // command 0x10 with a three-byte body gives i = 4, length bytes 00 04, a six-byte
            // buffer to checksum and an eight-byte frame before escaping.
            get
            {
                msgID = msgType;
                // i is the value written into the two length bytes: the command byte or bytes plus
                // the body, without the length field or the CRC.
                Int32 i = 1;//参数长度的字节数。。除去CRC字节总长度

                if (this.msgType > 0x0100) i++;//特殊指令集类型
                if (msgBody != null) i += msgBody.Length;

                // The length is written big-endian.
                this.msgLen[0] = (Byte)(i >> 8);
                this.msgLen[1] = (Byte)(i & 0x000000ff);

                Byte[] buff = new byte[i + 2];
                int j = 0;
                Array.Copy(this.msgLen, 0, buff, j, 2);
                j += 2;

                if (this.msgType > 0x0100)//特殊指令集类型
                {
                    buff[j] = (Byte)(this.msgType >>8);
                    buff[j + 1] = (Byte)(this.msgType & 0x000000ff);
                    j += 2;
                }
                else
                    buff[j++] = (Byte)(this.msgType);

                //msgBody
                if (msgBody != null)
                {
                    Array.Copy(this.msgBody, 0, buff, j, this.msgBody.Length);
                    j += 2;
                }

                //G
                if (this.g != null && this.g.Length > 1)
                {
                    i++;
                    msgLen[0] = (Byte)(i >> 8);
                    msgLen[1] = (Byte)(i & 0x000000ff);
                    Array.Copy(this.msgLen, 0, buff, 0, 2);

                    byte[] newbuff = new byte[buff.Length + g.Length-1];
                    Array.Copy(buff, 0, newbuff, 0, 3);
                    Array.Copy(g, 0, newbuff, 3, g.Length);
                    Array.Copy(buff, 2 + g.Length, newbuff, 5, buff.Length - 4);
                    buff = newbuff;

                    i = buff.Length - 2;
                }

                //CRC
                crc = CRCClass.GetCRC16(buff);

                //build TX Data
                this.txData = new byte[i + 4];
                Array.Copy(buff, 0, txData, 0, i + 2);
                Array.Copy(crc, 0, txData, i + 2, 2);

                //for MRRF, USB port special character process
                if (portType == "RS232" || portType == "USB")
                {
                    txData = Decode.formatData(txData);
                }

                return this.txData;
            }
            // A value set here lasts only until the next get, which always rebuilds txData.
            set
            {
                this.txData = value;
            }
        }

        /// <summary>
        /// 將 XmlDocument 轉為 Byte[]
        /// </summary>
        /// <param name="xmlStr"></param>
        /// <returns></returns>
        public virtual byte[] FromXml(string xmlStr)
        {
            // Returns null unless a subclass overrides it.
            return null;
        }

        public string PortType
        {
            get
            {
                return portType;
            }
            set
            {
                portType = value;
            }
        }

        /// <summary>
        /// Raises OnExecuting with obj as the sender, then casts a non-null obj to Reader and
        /// stores it as the shared lastReader; any other type throws InvalidCastException. A
        /// handler that throws, such as selectTag, stops the reader from being recorded.
        /// </summary>
        void IMessage.TrigerOnExecuting(object obj)
        {
            if (this.OnExecuting != null)
            {
                this.OnExecuting(obj, EventArgs.Empty);
            }

            if (obj != null) lastReader=(Reader)obj;
        }

        void IMessage.TrigerOnExecuted(object obj)
        {
            if (this.OnExecuted != null)
                this.OnExecuted(obj, EventArgs.Empty);
        }

        #endregion
 

        #region IMessageNotification 成员

        /// <summary>
        /// 接受到的数据 (通知消息时使用)
        /// </summary>
        public byte[] ReceivedData
        {
            get
            {
                return this.rxData;
            }
            set
            {
               this.rxData=value;
            }
        }

        /// <summary>
        /// 指令码
        /// </summary>
        public UInt32 MessageID
        {
            get
            {
                // Falls back to msgType while msgID is still 0; reading TransmitterData also sets
                // msgID to msgType.
                if (msgID == 0)
                    msgID = msgType;
                return msgID;
            }
        }

        /// <summary>
        /// Status Code
        /// </summary>
        public Int32 StatusCode
        {
            get
            {
                // The status is the byte after the length and command: index 3 for one-byte
                // commands, 4 for two-byte ones. Replies shorter than 6 bytes leave the last
                // stored or set value, which starts at -1.
                if (this.rxData != null && this.rxData.Length >= 6)
                {
                    statusCode = this.rxData[3];
                    if(this.msgType>0x0100)//特殊指令集类型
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
                // Only statuses 255 and 100 yield a value. EPC is the two bytes at offset 4 and
                // needs a reply of at least 8 bytes; other statuses return null.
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
                // Index is the two bytes at offset 6 and needs at least 10 reply bytes.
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
                // Password is the four bytes at offset 8 and needs at least 14 reply bytes.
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
                // A non-zero status is formatted as two or more uppercase hex digits and looked up
                // in ErrInfoList.ErrDictionary; unknown codes return the hex text itself. For
                // example, 31 gives "1F" and the initial -1 gives "FFFFFFFF". Status 0 returns
                // whatever errInfo last held, which is null until something sets it.
                if (this.StatusCode != 0)
                {
                    string sC= this.StatusCode.ToString("X2");
                    if (ErrInfoList.ErrDictionary.ContainsKey(sC))
                        errInfo= ErrInfoList.ErrDictionary[sC].ErrMsg;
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
            get {
                string name = GetMessageType();
                // Gives the type name without its namespace, the same key the constructor uses.
                if (name.Length > 0) name = name.Substring(name.LastIndexOf('.') + 1);
                return name;
            }
        }
        
        public string GetMessageType()
        {
            return this.GetType().ToString();
        }

        /// <summary>
        ///  將 message 轉為 XML 字串
        /// </summary>
        /// <returns>String</returns>
        public virtual string ToXml()
        {
            // Returns an empty string unless a subclass overrides it.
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

        #region function

        /// <summary>
        /// Matches EventHandler, so it can be attached to an EventHandler event; the sender must be
        /// a Reader. When selectId is set, it runs SelectTag_6C.select first. A non-zero status is
        /// stored, its message is resolved as in ErrInfo, and an Exception carrying that text is
        /// thrown, which propagates out of TrigerOnExecuting.
        /// </summary>
        protected void selectTag(object sender, EventArgs e)
        {
            Reader myReader = (Reader)sender;
            if (selectId != null)
            {
                int sC = SelectTag_6C.select(myReader, selectId, tagIDType);
                if (sC != 0)
                {
                    this.statusCode = sC;
                    string ec = sC.ToString("X2");
                    if (ErrInfoList.ErrDictionary.ContainsKey(ec))
                        errInfo = ErrInfoList.ErrDictionary[ec].ErrMsg;
                    else
                        errInfo = ec;

                    throw new Exception(errInfo);
                }
            }
        }

        /// <summary>
        /// Same flow as selectTag, but uses GB_SelectTag with target, rule, selptr and gbtagIDType;
        /// a null selectId does nothing.
        /// </summary>
        protected void gbselectTag(object sender, EventArgs e)
        {
            Reader myReader = (Reader)sender;
            if (selectId != null)
            {
                int sC = GB_SelectTag.select(myReader, target, rule, selptr, selectId, gbtagIDType);
                if (sC != 0)
                {
                    this.statusCode = sC;
                    string ec = sC.ToString("X2");
                    if (ErrInfoList.ErrDictionary.ContainsKey(ec))
                        errInfo = ErrInfoList.ErrDictionary[ec].ErrMsg;
                    else
                        errInfo = ec;
                    throw new Exception(errInfo);
                }
            }
        }
        #endregion
    }
}
