/*
 * Wraps the base reader for the IRP1 protocol: it subscribes to the base notification event and
 * decides, for each notification, whether tag data feeds a returning ReadTag in progress or is
 * raised on this class's own event, optionally after duplicate filtering. Send and the
 * notification handler share the info field, guarded by lockinfo. Send must create info before
 * transmitting, so that tag replies are collected into the pending command rather than published.
 * Connect clears the duplicate table and reloads filter settings from XmlFilterConfig. When the
 * model is unknown it works out ModelNumber and readerType with system queries, then sets the
 * RSSI, UTC and tag-count echo flags from further queries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using System.Threading;
using System.Net.Sockets;
using Draderio.NetAPI.Core;
using System.Data;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// IRP1协议类
    /// </summary>
    [Serializable]
    public class Reader : BaseReader
    {
        //事件
        private MessageNotificationReceivedHandle onMessageNotificationReceived;
        /// <summary>
        /// 当通知接收到时触发的事件
        /// </summary>
        public new event MessageNotificationReceivedHandle OnMessageNotificationReceived
        {
            // Subscribers attach to this class's own delegate, not the base event. They see only
            // what Reader_OnMessageNotificationReceived passes on: errors, non-tag notifications,
            // and tag data that is unfiltered or accepted by the filter. They never see tag data
            // taken by a pending returning ReadTag.
            add { onMessageNotificationReceived += value; }
            remove { onMessageNotificationReceived -= value; }
        }

        /// <summary>
        /// 是否启用回显RSSI
        /// </summary>
        internal bool isRssiEnable = false;
        /// <summary>
        /// Set only by Connect. It comes from the 0x14 query on 800-type readers, where a failed
        /// Send clears it and a reply without data leaves the earlier value. It is forced on for
        /// models containing 502E and for XC-RF811.
        /// </summary>
        public bool IsRssiEnable
        {
            get
            {
                return this.isRssiEnable;
            }
        }
        /// <summary>
        /// 是否启用回显时间戳
        /// </summary>
        internal bool isUtcEnable = false;
        /// <summary>
        /// Set only by Connect, from the 0x18 query on 800-type readers other than XC-RF812 and
        /// XC-RF853; for any other model it keeps its previous value.
        /// </summary>
        public bool IsUtcEnable
        {
            get
            {
                return this.isUtcEnable;
            }
        }

        /// <summary>
        /// 是否启用标签读取次数回显
        /// </summary>
        internal bool isTagCountEnable = false;
        /// <summary>
        /// Set by Connect: true only when the 0x30 tag-operation query returns at least three bytes
        /// and the third is 2; any other outcome clears it.
        /// </summary>
        public bool IsTagCountEnable
        {
            get
            {
                return this.isTagCountEnable;
            }
        }

        /// <summary>
        /// 读写器类型
        /// </summary>
        internal string readerType = "800";

        /// <summary>
        /// 是否停止读标签
        /// </summary>
        internal volatile bool isStopReadTag = false;

        /// <summary>
        /// 是否开启过滤标签防止标签重复
        /// </summary>
        private bool isFilterTags = false;
        /// <summary>
        /// When true, tag data passes through IsReportingTag before being raised. Connect
        /// overwrites this and the three filter settings below from XmlFilterConfig, so values set
        /// before connecting are replaced.
        /// </summary>
        public bool IsFilterTags
        {
            get
            {
                return this.isFilterTags;
            }
            set
            {
                this.isFilterTags = value;
            }
        }

        /// <summary>
        /// 一个标签出现过滤读取次数大于设定值之后才上报标签数据
        /// </summary>
        private int startNotifyReadCount = 2;
        /// <summary>
        /// A tag is raised once its row's Count reaches this value. While below it, a read only
        /// counts if it comes within EffectiveIntervalTime of the previous read of the same tag.
        /// </summary>
        public int StartNotifyReadCount
        {
            get
            {
                return this.startNotifyReadCount;
            }
            set
            {
                this.startNotifyReadCount = value;
            }
        }

        /// <summary>
        /// 重复标签过滤间隔时间
        /// </summary>
        private int effectiveIntervalTime = 100;
        /// <summary>
        /// Milliseconds, compared with the gap between a read and the previous read of the same tag
        /// while that tag's Count is below StartNotifyReadCount.
        /// </summary>
        public int EffectiveIntervalTime
        {
            get
            {
                return this.effectiveIntervalTime;
            }
            set
            {
                this.effectiveIntervalTime = value;
            }
        }

        /// <summary>
        /// 要储存的标签数量
        /// </summary>
        private int storageTagsTotal = 100;
        /// <summary>
        /// Upper bound on rows in the duplicate table, which is also capped at 1000; when either
        /// limit is reached the oldest row is dropped before a new one is added.
        /// </summary>
        public int StorageTagsTotal
        {
            get
            {
                return storageTagsTotal;
            }
            set
            {
                storageTagsTotal = value;
            }
        }

        /// <summary>
        /// Duplicate-filter table with one row per tag seen, in arrival order; IsReportingTag reads
        /// and changes rows, and Connect empties it.
        /// </summary>
        private DataTable myDt = new DataTable();
        /// <summary>
        /// Serializes IsReportingTag's lookups and updates of myDt.
        /// </summary>
        private object lockobj = new object();
        /// <summary>
        /// Held by Send for the whole send-and-wait of a returning ReadTag, so only one such read
        /// runs at a time.
        /// </summary>
        private object lockEvent = new object();
        /// <summary>
        /// Guards replacing and reading info, which Send and the notification handler both touch.
        /// </summary>
        private object lockinfo = new object();

        //用于事件信息的传递以及同步
        internal class MessageInfo
        {
            //发送后在此同步
            public AutoResetEvent ev = null;

            //命令
            public IMessage msg = null;

            //是否只读取一个标签
            public volatile bool isGetOneTag = false;

            //只读一个标签是否已读标签
            public volatile bool isDone = false;
        }

        //消息相关的数据
        internal MessageInfo info;

        /// <summary>
        /// 串口通信下使用
        /// </summary>
        /// <param name="readerName"></param>
        /// <param name="portType"></param>
        /// <param name="connStr"></param>
        public Reader(string readerName, string portType, string connStr)
            : base(readerName, "IRP1", portType, connStr)
        {

            //IMessageNotification类型的回调
            base.OnMessageNotificationReceived += Reader_OnMessageNotificationReceived;

            // Columns for duplicate filtering. Each value is stored and read back as text, so
            // Count and ReadTime are parsed on each use; ReadTime is kept in the round-trip format
            // so its milliseconds survive.
            myDt.Columns.Add("EPC");
            myDt.Columns.Add("TID");
            myDt.Columns.Add("Count");
            myDt.Columns.Add("ReadTime");

        }

        /// <summary>
        /// ；调用测试UI使用 
        /// </summary>
        /// <param name="readerName"></param>
        /// <param name="portType"></param>
        /// <param name="connStr"></param>
        /// <param name="isModule"></param>
        public Reader(string readerName, string portType, string connStr, bool isModule)
            : base(readerName, "IRP1", portType, connStr, isModule)
        {

            //IMessageNotification类型的回调
            base.OnMessageNotificationReceived += Reader_OnMessageNotificationReceived;

            // Same four text columns as the first constructor; every constructor adds them because
            // IsReportingTag indexes rows by these names.
            myDt.Columns.Add("EPC");
            myDt.Columns.Add("TID");
            myDt.Columns.Add("Count");
            myDt.Columns.Add("ReadTime");

        }

        /// <summary>
        /// 自定义端口使用
        /// </summary>
        /// <param name="readerName"></param>
        /// <param name="port"></param>
        public Reader(string readerName, IPort port)
            : base(readerName, RFIDProtocol.IRP1, port)
        {

            //IMessageNotification类型的回调
            base.OnMessageNotificationReceived += Reader_OnMessageNotificationReceived;

            myDt.Columns.Add("EPC");
            myDt.Columns.Add("TID");
            myDt.Columns.Add("Count");
            myDt.Columns.Add("ReadTime");

        }

        /// <summary>
        /// 搜索读写器接口
        /// </summary>
        /// <param name="readerName"></param>
        public Reader(string readerName)
            : base(readerName)
        {

            //IMessageNotification类型的回调
            base.OnMessageNotificationReceived += Reader_OnMessageNotificationReceived;

            myDt.Columns.Add("EPC");
            myDt.Columns.Add("TID");
            myDt.Columns.Add("Count");
            myDt.Columns.Add("ReadTime");

        }

        /// <summary>
        /// 暂时无用
        /// </summary>
        /// <param name="server"></param>
        public Reader(System.Net.Sockets.Socket server)
            : base(server, "IRP1")
        {

            // Subscribed in every constructor; the finalizer detaches it.
            base.OnMessageNotificationReceived += Reader_OnMessageNotificationReceived;

            myDt.Columns.Add("EPC");
            myDt.Columns.Add("TID");
            myDt.Columns.Add("Count");
            myDt.Columns.Add("ReadTime");

        }

        /// <summary>
        /// 判断标签读取信息是否已经上传
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private bool IsReportingTag(RXD_TagData msg)
        {
            // Returns true when a tag should be raised. It looks the tag up by EPC alone, TID
            // alone, or both, depending on which are non-empty, and counts repeat reads. A first
            // sighting is stored with Count 1 and returns false, so it is not raised. Example with
            // StartNotifyReadCount 2 and EffectiveIntervalTime 100: a second read 50 ms later
            // lifts Count to 2 and returns true. If it came 300 ms later, Count stays 1 and the
            // call returns false.
            try
            {
                lock (lockobj)
                {
                    bool isnew = true;
                    string epc = Util.ConvertByteArrayToHexString(msg.ReceivedMessage.EPC);
                    string tid = Util.ConvertByteArrayToHexString(msg.ReceivedMessage.TID);
                    // Stops at the first matching row: once a row matches, the loop either returns
                    // or breaks.
                    foreach (DataRow dr1 in myDt.Rows)
                    {
                        if (epc != "" && tid == "")
                        {
                            if (dr1["EPC"].ToString() == epc)
                                isnew = false;
                        }
                        else if (epc != "" && tid != "")
                        {
                            if (dr1["EPC"].ToString() == epc && dr1["TID"].ToString() == tid)
                                isnew = false;
                        }
                        else if (epc == "" && tid != "")
                        {
                            if (dr1["TID"].ToString() == tid)
                                isnew = false;
                        }
                        else
                        {
                            // With neither EPC nor TID, the first row examined makes the tag
                            // reportable. With an empty table the loop never runs, and a row with
                            // empty EPC and TID is stored instead.
                            return true;
                        }
                        if (!isnew)
                        {
                            // Below the threshold, a read counts only when it follows the previous
                            // read within EffectiveIntervalTime. At or past the threshold every
                            // read counts, so the tag is raised on each later sighting for as long
                            // as its row is kept.
                            if (int.Parse(dr1["Count"].ToString()) < this.startNotifyReadCount)
                            {
                                //判断是否在设定过滤间隔时间内
                                DateTime prereadtime = DateTime.Parse(dr1["ReadTime"].ToString());
                                double timespan = DateTime.Now.Subtract(prereadtime).TotalMilliseconds;
                                if (timespan <= this.EffectiveIntervalTime)
                                {
                                    dr1["Count"] = int.Parse(dr1["Count"].ToString()) + 1;
                                }
                            }
                            else
                            {
                                dr1["Count"] = int.Parse(dr1["Count"].ToString()) + 1;
                            }
                            // Updated on every matching read, counted or not, so the interval is
                            // measured from the latest read rather than the first. The round-trip
                            // format keeps milliseconds for the DateTime.Parse above.
                            dr1["ReadTime"] = DateTime.Now.ToString("o");
                            if (int.Parse(dr1["Count"].ToString()) >= this.startNotifyReadCount)
                                return true;
                            else
                                break;
                        }
                    }
                    //添加到列表
                    if (isnew)
                    {
                        // Rows are appended, so row 0 is the oldest. Removing one row and adding
                        // one keeps the table at its size once a limit is reached. If
                        // StorageTagsTotal is lowered below the current row count, the table does
                        // not shrink.
                        if (myDt.Rows.Count >= 1000 || myDt.Rows.Count >= this.StorageTagsTotal)
                            myDt.Rows.RemoveAt(0);
                        DataRow dr = myDt.NewRow();
                        dr["EPC"] = epc;
                        dr["TID"] = tid;
                        dr["Count"] = 1;
                        dr["ReadTime"] = DateTime.Now.ToString("o");
                        myDt.Rows.Add(dr);
                    }
                }
            }
            catch
            { }
            // Reached for new tags, for matched tags still below the threshold, and after any
            // exception swallowed by the catch.
            return false;
        }

        /// <summary>
        /// Routes each base notification. A non-zero status goes straight to subscribers. Tag data
        /// is wrapped as RXD_TagData and either consumed by a pending ReadTag (info set) or raised,
        /// filtered when IsFilterTags is on. Other successful notifications are raised unchanged.
        /// </summary>
        private void Reader_OnMessageNotificationReceived(BaseReader reader, IMessageNotification msg)
        {
            if (msg.StatusCode != 0)
            {
                //错误触发到接口
                if (onMessageNotificationReceived != null)
                {
                    onMessageNotificationReceived(reader, msg);
                }
            }
            else
            {

                // A non-empty TagType on the wrapped data selects the tag path below; an empty one
                // sends the original msg to subscribers instead.
                RXD_TagData tmsg = new RXD_TagData((Reader)reader, msg);

                //返回epc时触发到接口
                if (tmsg.ReceivedMessage.TagType != "")
                {

                    //判断是否只读取一个标签
                    lock (lockinfo)
                    {

                        // A non-null info means Send is inside a returning ReadTag; tag data then
                        // goes into that command and is not raised to subscribers.
                        if (info != null)
                        {
                            //规则：如果查询一个标签，一直到标签进入当前读取范围才会返回
                            if (info.isGetOneTag && !info.isDone)
                            {
                                ((IMessageNotification)info.msg).ReceivedData = msg.ReceivedData;
                                // isDone lets only the first tag wake the waiting Send; tags
                                // arriving afterwards take the else branch and are appended to the
                                // command's data.
                                info.isDone = true;
                                //释放
                                info.ev.Set();
                            }
                            else
                            {
                                //如果有读命令在执行
                                int len = msg.ReceivedData.Length;
                                // Concatenates buffers in arrival order: with 10 bytes stored and
                                // 8 new, the command's ReceivedData becomes an 18-byte array, old
                                // bytes first.
                                if (((IMessageNotification)info.msg).ReceivedData != null)
                                {
                                    if (((IMessageNotification)info.msg).ReceivedData.Length > 0)
                                    {
                                        len += ((IMessageNotification)info.msg).ReceivedData.Length;
                                        byte[] data = new byte[len];
                                        Array.Copy(((IMessageNotification)info.msg).ReceivedData, 0, data, 0, ((IMessageNotification)info.msg).ReceivedData.Length);
                                        Array.Copy(msg.ReceivedData, 0, data, ((IMessageNotification)info.msg).ReceivedData.Length, msg.ReceivedData.Length);
                                        ((IMessageNotification)info.msg).ReceivedData = data;
                                    }
                                }
                                else
                                    ((IMessageNotification)info.msg).ReceivedData = msg.ReceivedData;
                            }

                            //it's command respond
                            return;
                        }

                    }

                    //返回epc时触发到接口
                    if (onMessageNotificationReceived != null && (!isFilterTags || IsReportingTag(tmsg)))
                    {
                        // Short-circuit: IsReportingTag runs, and updates the filter table, only
                        // when filtering is on and someone is subscribed.
                        onMessageNotificationReceived(reader, tmsg);
                    }

                }
                else
                {

                    if (onMessageNotificationReceived != null)
                    {
                        onMessageNotificationReceived(reader, msg);
                    }
                }

            }
        }

        /// <summary>
        /// 连接读写器
        /// </summary>
        /// <returns></returns>
        public new bool Connect()
        {
            // Filter state and reader capabilities are refreshed only after the base connection
            // succeeds; on failure nothing here changes and false is returned.
            bool connected = base.Connect();
            if (connected)
            {
                // Clears duplicate history so counts from an earlier connection do not affect the
                // new one.
                myDt.Rows.Clear();

                // Each XmlFilterConfig property reloads the file, so these four lines read it four
                // times; missing or bad values give the defaults.
                this.IsFilterTags = XmlFilterConfig.IsFilterTags;
                this.EffectiveIntervalTime = XmlFilterConfig.EffectiveIntervalTime;
                this.StartNotifyReadCount = XmlFilterConfig.StartNotifyReadCount;
                this.StorageTagsTotal = XmlFilterConfig.StorageTagsTotal;

                //判断型号
                this.readerType = "800";
                // Model detection runs only when the base reports ModelNumber as unknown, and
                // readerType was just reset to 800. The queries fall back from 0x91 to 0x20 and
                // then 0x21, each waiting up to 500 ms.
                if (ModelNumber == "unknown")
                {
                    //读写器发送帧：A0 04 01 91 80 8B  接收帧：A0 09 01 91 00 58 43 2D 52 46 38 30 32 EA
                    //型号为XC-RT161时无此数据返回，请注意！
                    string _model = "";
                    SysQuery_800 msg = new SysQuery_800(0x91);
                    if (base.Send(msg, 500))
                    {
                        //获得output模块的数据
                        if (msg.ReceivedMessage != null && msg.ReceivedMessage.QueryData.Length > 0)
                            _model = System.Text.Encoding.ASCII.GetString(msg.ReceivedMessage.QueryData, 0, msg.ReceivedMessage.QueryData.Length);
                        // If 0x91 answers without data, ModelNumber becomes empty and no further
                        // query is tried.
                        ModelNumber = _model.Trim();
                    }
                    else
                    {
                        //读写器发送帧：A0 03 01 20 BD  接受帧：A0 0F 01 00 00 00 52 31 35 30 31 30 2D 32 36 38 38 20 C1
                        msg = new SysQuery_800(0x20);
                        if (base.Send(msg, 500))
                        {
                            //获得output模块的数据
                            if (msg.ReceivedMessage != null && msg.ReceivedMessage.QueryData.Length > 0)
                                _model = System.Text.Encoding.ASCII.GetString(msg.ReceivedMessage.QueryData, 0, msg.ReceivedMessage.QueryData.Length);

                            // Trims NUL characters, since new char[1] holds a single NUL, rather
                            // than whitespace.
                            ModelNumber = _model.Trim(new char[1]);
                        }


                        // _model still holds the 0x20 text here, or is empty if that query failed,
                        // so a failed 0x20 query also leads to the 0x21 query.
                        if (_model.IndexOf("XC") == -1 && _model.ToLower() != "unconfig")
                        {
                            // Always true here, since readerType was reset to 800 above.
                            if (this.readerType == "800")
                            {
                                //读写器发送帧：A0 03 01 21 BC  接收帧：A0 07 01 21 00 31 36 31 0D C1
                                msg = new SysQuery_800(0x21);
                                // If this Send fails, ModelNumber keeps the 0x20 result.
                                if (base.Send(msg, 500))
                                {
                                    //获得output模块的数据
                                    if (msg.ReceivedMessage != null && msg.ReceivedMessage.QueryData.Length > 0)
                                        _model = System.Text.Encoding.ASCII.GetString(msg.ReceivedMessage.QueryData, 0, msg.ReceivedMessage.QueryData.Length);

                                    // Drops the last character of the reply, if any, before digits
                                    // are extracted.
                                    if (_model.Length > 0) _model = _model.Substring(0, _model.Length - 1);
                                    //获取数字字符
                                    string reg = "";
                                    // Keeps only ASCII digits: a reply of v806; loses its last
                                    // character to become v806, then 806, which the switch maps to
                                    // XC-RF806.
                                    List<String> regs = new List<string>(new string[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" });
                                    for (int i = 0; i < _model.Length; i++)
                                    {
                                        string s1 = _model.Substring(i, 1);
                                        if (regs.Contains(s1))
                                        {
                                            reg += s1;
                                        }
                                    }
                                    ModelNumber = reg;

                                    // reg holds only digits, so this test always passes and the
                                    // switch always runs. Unlisted numbers become XC-RF plus the
                                    // digits, e.g. 123 gives XC-RF123, and an empty result gives
                                    // XC-RF.
                                    if (ModelNumber.IndexOf("XC") == -1)
                                    {
                                        switch (ModelNumber)
                                        {
                                            case "161":
                                                ModelNumber = "XC-RT161";
                                                break;
                                            case "167":
                                                ModelNumber = "XC-RT167";
                                                break;
                                            case "806":
                                                ModelNumber = "XC-RF806";
                                                break;
                                            case "860":
                                                ModelNumber = "XC-RF860";
                                                break;
                                            case "847":
                                                ModelNumber = "XC-RM847";
                                                break;
                                            case "840":
                                                ModelNumber = "XC-RM840";
                                                break;
                                            default:
                                                ModelNumber = "XC-RF" + ModelNumber;
                                                break;
                                        }
                                    }

                                }
                            }
                        }

                        // Only this branch changes readerType; XC-RF811 is the single model given
                        // type 500.
                        if (ModelNumber == "XC-RF811")
                            this.readerType = "500";
                        else
                            this.readerType = "800";

                    }

                }

                //A0 03 01 14 B7  查询超高频RXD是否有RSSI信息帧：A0 04 01 14 01 B4
                if (this.readerType == "800" && ModelNumber != "XC-RF812" && ModelNumber != "XC-RF853")
                {
                    // Skipped for 500-type readers and for XC-RF812 and XC-RF853. A reply whose
                    // first byte is 0x01 enables RSSI.
                    SysQuery_800 query_rssi = new SysQuery_800(0x14);
                    if (base.Send(query_rssi, 500))
                    {
                        if (query_rssi.ReceivedMessage.QueryData != null && query_rssi.ReceivedMessage.QueryData.Length > 0)
                        {
                            if (query_rssi.ReceivedMessage.QueryData[0] == 0x01)
                                isRssiEnable = true;
                            else
                                isRssiEnable = false;
                        }
                    }
                    else
                        isRssiEnable = false;

                }
                else if (ModelNumber.ToUpper().IndexOf("502E") != -1 || ModelNumber.ToUpper() == "XC-RF811")
                {
                    //rfid502设备
                    isRssiEnable = true;
                }

                //A0 03 01 18 BB  查询超高频RXD是否有UTC信息帧：A0 04 01 18 01 B0
                if (this.readerType == "800" && ModelNumber != "XC-RF812" && ModelNumber != "XC-RF853")
                {
                    // Same rule as the RSSI query, using command 0x18 for the timestamp flag; no
                    // model forces this one on.
                    SysQuery_800 query_utc = new SysQuery_800(0x18);
                    if (base.Send(query_utc, 500))
                    {
                        if (query_utc.ReceivedMessage.QueryData != null && query_utc.ReceivedMessage.QueryData.Length > 0)
                        {
                            if (query_utc.ReceivedMessage.QueryData[0] == 0x01)
                                isUtcEnable = true;
                            else
                                isUtcEnable = false;
                        }
                    }
                    else
                        isUtcEnable = false;
                }

                //6C QueryTagGroup可能存在返回0的情况
                //A0 03 01 30 CD  查询标签操作时返回选项：A0 06 01 30 05 01 00 88 AB
                TagOperationQuery_6C query_count = new TagOperationQuery_6C(0x30);
                // Sent to every model, with no model or type check.
                if (base.Send(query_count, 500))
                {
                    if (query_count.ReceivedMessage.QueryData != null && query_count.ReceivedMessage.QueryData.Length >= 3)
                    {
                        if (query_count.ReceivedMessage.QueryData[2] == 2)
                            isTagCountEnable = true;
                        else
                            isTagCountEnable = false;
                    }
                    else
                        isTagCountEnable = false;
                }
                else
                    isTagCountEnable = false;

            }
            // True even when the follow-up queries fail; only the base connection result is
            // returned.
            return connected;
        }

        /// <summary>
        /// 支持IMessageNotification同步发送
        /// </summary>
        /// <param name="msg">命令对象</param>
        /// <returns>成功返回true；失败返回false</returns>
        public override bool Send(IMessage msg)
        {
            if (msg == null)
                return false;

            //读取当前标签命令时的特殊处理
            if (msg is ReadTag)
            {
                // Returning ReadTag commands are handled here instead of base.Send(IMessage).
                // Their results arrive as tag notifications, which the handler collects into this
                // msg through info.
                ReadTag command = (ReadTag)msg;
                //如果是需要返回的命令，进行同步等待；否则就直接返回
                if (msg.IsReturn)
                {
                    //执行前的处理
                    try
                    {
                        // A throwing OnExecuting hook aborts the read before anything is sent; the
                        // error is logged under FF26 and false returned.
                        msg.TrigerOnExecuting(this);
                    }
                    catch (Exception ex)
                    {
                        Util.logAndTriggerApiErr(ReaderName, "FF26", ex.Message, LogType.LOG_CMDTXRX);
                        return false;
                    }

                    bool isGetOneTag = command.isGetOneTag;
                    //保存之前先初始化
                    lock (lockEvent)
                    {
                        // info must exist before the bytes go out, or tag replies arriving at once
                        // would be raised to subscribers instead of collected.
                        lock (lockinfo)
                        {
                            info = new MessageInfo();
                            info.msg = msg;
                            info.ev = new AutoResetEvent(false);
                            info.isGetOneTag = isGetOneTag;
                        }

                        //发送
                        msg.PortType = this.PortType;
                        byte[] data = msg.TransmitterData;
                        // Sends the raw frame through the byte overload; results reach msg only
                        // through the notification handler filling info.msg.
                        bool ret = base.Send(data);
                        Log.Debug(this.ReaderName + " TXD:" + Util.ConvertByteArrayToHexString(data));
                        // If the write fails, no wait happens and StatusCode is left as it was.
                        if (ret)
                        {
                            //等待
                            bool isOk = info.ev.WaitOne(msg.Timeout, true);
                            //超时无数据返回
                            if (!isOk)
                            {
                                // A timeout means failure only for a single-tag read (255). For a
                                // multi-tag read it ends collection and counts as success with
                                // whatever data arrived.
                                if (isGetOneTag)
                                {
                                    ((IMessageNotification)msg).StatusCode = 255;
                                    Log.Debug(this.ReaderName + " TXD:" + Util.ConvertByteArrayToHexString(data) + ";超时无数据返回");
                                }
                                else
                                    ((IMessageNotification)msg).StatusCode = 0;
                            }

                        }
                    }

                    //处理结果执行到的处理
                    msg.TrigerOnExecuted(this);

                    // A fresh, unsignalled event, so this waits up to 100 ms unless it is set in
                    // that time. Tags arriving meanwhile are still appended, since info is cleared
                    // only afterwards.
                    command.EndOfReading = new AutoResetEvent(false);
                    command.EndOfReading.WaitOne(100, true);

                    lock (lockinfo)
                    {
                        // Clearing info sends later tag data back to subscribers.
                        info = null;
                    }
                    // StatusCode 0 is success; a single-tag timeout gives 255 and so false.
                    return ((IMessageNotification)msg).StatusCode == 0;
                }
                else
                {
                    // A non-returning ReadTag clears any pending info and then goes through
                    // base.Send like other messages, so its tag data is raised to subscribers.
                    lock (lockinfo)
                    {
                        info = null;
                    }
                }
            }

            //同步方式发送命令
            return base.Send(msg);
        }

        /// <summary>
        /// Reads four bytes big-endian from offset: {0x00,0x00,0x01,0x02} at 0 gives 258, and a
        /// first byte of 0x80 or more yields a negative int. offset+3 must lie within the array.
        /// </summary>
        private int bytesToInt2(byte[] src, int offset)
        {
            return ((src[offset] & 0xFF) << 24)
                    | ((src[offset + 1] & 0xFF) << 16)
                    | ((src[offset + 2] & 0xFF) << 8)
                    | (src[offset + 3] & 0xFF);
        }


        /// <summary>
        /// Detaches the handler from the base event when the object is finalized.
        /// </summary>
        ~Reader()
        {
            base.OnMessageNotificationReceived -= Reader_OnMessageNotificationReceived;
        }
    }
}
