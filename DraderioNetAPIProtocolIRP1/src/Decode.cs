/*
 * Turns raw port bytes into CRC-checked frames, and frames into notification objects. Parse keeps
 * unfinished data between calls in recvbuff, plus a pending-escape flag for serial links. It first
 * undoes the RS232/USB byte escaping, then scans for a length header and cuts out length+4 bytes.
 * It keeps only frames whose CRC16 validates and resynchronises past bad data.
 * ParseMessageNotification then maps a frame's command ID to a class by name and instantiates it.
 * The static helpers read the ID and payload from a frame, and apply or remove the escaping used
 * when frames are built for sending.
 */
using System;
using System.Collections.Generic;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    class Decode : IProcess
    {
        private List<byte> buffList = new List<byte>();
        /// <summary>
        /// Holds bytes left from the previous Parse call, already unescaped, which are prepended to
        /// the next chunk.
        /// </summary>
        private byte[] recvbuff;
        private string portType;
        /// <summary>
        /// Set when a chunk ended on 0x56, so the first byte of the next chunk completes the escape
        /// pair.
        /// </summary>
        private volatile bool is56 = false;

        #region IProcess 成员

        public IMessage ConnectMessage
        {
            // Each read creates a new message.
            get { return new Gpi_800(0x00); }
        }

        public IMessage DisconnectMessage
        {
            get { return new Gpi_800(0x00); }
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
        /// Unknown IDs return null. Known IDs are created by class name in the IRP1 namespace, and
        /// Type.GetType with throwOnError true throws if that class does not exist. A created
        /// message whose status is 255 is dropped, and null is returned.
        /// </summary>
        public IMessageNotification ParseMessageNotification(byte[] recvMsg)
        {
            IMessageNotification msg = null;

            UInt32 msgID = getRxMessageID(recvMsg);
            
            if (MessageType.msgType.ContainsKey(msgID))
            {
                Type t = Type.GetType("Draderio.NetAPI.Protocol.IRP1." + MessageType.msgType[msgID], true);
                msg = (IMessageNotification)(Activator.CreateInstance(t));
                msg.ReceivedData = recvMsg;

                if (msg.StatusCode == 255) return null;
            }

            return msg;
        }

        void IProcess.Parse(byte[] buff, out List<byte[]> msgAry)
        {
            // msgAry is always a non-null list, even when buff is null.
            msgAry = new List<byte[]>();

            if (buff == null) return;
            byte[] bf = null;

            #region Preserves the buffer, if buffer data is incomplete
            // 接收到的数据, 其组成部分可能有：
            //   1. 一段完整的回应数据
            //   2. 一段完整回应数据的前一部分，
            //      需要保留后一部分，放在下一次 Parse（）中处理
            //   3. 多段完整回应数据，需要逐段解析
            if (portType == "RS232" || portType == "USB")
            {
                // Unescaping rules: every bare 0x55 is a frame marker and is dropped, 56 56
                // becomes 55, and 56 57 becomes 56. A 0x56 followed by any other byte is kept as
                // is. Example: 55 00 03 56 56 becomes 00 03 55.
                List<byte> blist = new List<byte>();
                if (buff.Length > 0)
                {
                    blist.Clear();
                    int i = 0;
                    // Finishes a pair whose 0x56 arrived at the end of the previous chunk.
                    if (is56)
                    {
                        is56 = false;
                        if (buff[0] == 0x56) { blist.Add(0x55); i = 1; }
                        else if (buff[0] == 0x57) { blist.Add(0x56); i = 1; }
                    }
                    for (int j = i; j < buff.Length; j++)
                    {
                        if (buff[j] == 0x55) continue;

                        if (buff[j] == 0x56)
                        {
                            // A 0x56 as the final byte cannot be decoded yet, so it is held
                            // through is56 and left out of this chunk.
                            if (j + 1 < buff.Length)
                            {
                                if (buff[j + 1] == 0x56)
                                {
                                    blist.Add(0x55);
                                    j++; continue;
                                }
                                else if (buff[j + 1] == 0x57)
                                {
                                    blist.Add(0x56);
                                    j++; continue;
                                }
                            }
                            else { is56 = true; break; }
                        }
                        blist.Add(buff[j]);
                    }
                    buff = blist.ToArray();
                }
            }

            // New bytes are appended after any leftover from earlier calls.
            if (recvbuff == null)
            {
                recvbuff = buff;
            }
            else
            {
                byte[] newbuffer = new byte[buff.Length + recvbuff.Length];
                Array.Copy(recvbuff, 0, newbuffer, 0, recvbuff.Length);
                Array.Copy(buff, 0, newbuffer, recvbuff.Length, buff.Length);
                recvbuff = newbuffer;
            }

            // With fewer than 5 bytes in hand nothing is parsed; everything stays in recvbuff.
            if (recvbuff.Length < 5) return;

            bf = recvbuff;
            recvbuff = null;
            
            #endregion

            //check buffer
            int index = 0;
            int msgLen=0;
            int lastIndex = 0;
            while (index < bf.Length)
            {
                // A byte above 5 cannot be a length high byte, so it is skipped as noise; this
                // caps usable lengths at 0x05FF.
                if (bf[index] > 5)
                {
                    index++;
                }
                else
                {
                    //get message Length
                    if (index <= (bf.Length - 5))
                    {
                        // The length is big-endian and counts the bytes between the length field
                        // and the CRC, so a whole frame is msgLen + 4. Example: 00 06 gives a
                        // 10-byte frame.
                        msgLen = bf[index + 1];
                        if (bf[index] > 0) 
                            msgLen = (bf[index] << 8) + bf[index + 1];
                    }
                    else//检查剩余的buffer中是否有可能是完整的数据，如果没有可能是完整的数据，将剩余的数据留到下次解析时使用。。
                    {
                        // Fewer than 5 bytes remain from this possible header, so they are kept
                        // for the next call.
                        recvbuff = new byte[bf.Length - index];
                        Array.Copy(bf, index, recvbuff, 0, recvbuff.Length);

                        return;
                    }

                    // A zero length cannot start a frame, so the scan moves on by one byte.
                    if (msgLen == 0)
                    {
                        index++;
                        continue;
                    }

                    if (msgLen + 4 <= bf.Length - index)
                    {
                        byte[] newValue = new byte[4 + msgLen];
                        Array.Copy(bf, index, newValue, 0, newValue.Length);

                        if (CRCClass.ValidateCRC16(newValue))
                        {
                            msgAry.Add(newValue);
                            index += newValue.Length;
                            lastIndex = index;
                        }
                        else
                        {
                            // On a CRC failure, the scan resynchronises at the next byte inside
                            // the claimed span that is 5 or less, skipping 00 00 pairs. If there
                            // is no such byte, the whole claimed span is discarded.
                            bool validMsg = false;
                            for (int i = index + 1; i < (4 + msgLen + index); i++)
                            {
                                if (bf[i] > 5)
                                    continue;
                                else
                                {
                                    if (((i + 1) < (4 + msgLen + index)) && bf[i] == 0 && bf[i + 1] == 0)
                                        continue;

                                    validMsg = true;

                                    index = i;
                                    lastIndex = i;
                                    break;
                                }
                            }

                            if (!validMsg)
                            {
                                lastIndex = index = 4 + msgLen + index;
                            }
                        }
                    }
                    else
                    {
                        // The frame is not complete yet, so the bytes from here on are kept for
                        // the next call.
                        recvbuff = new byte[bf.Length - index];
                        Array.Copy(bf, index, recvbuff, 0, recvbuff.Length);

                        // A claimed length over 50 with at least 7 bytes held may come from a
                        // false header. Later offsets in the held bytes are tried as frame starts;
                        // a CRC-valid hit is emitted, the held bytes are cleared and scanning
                        // resumes after it.
                        if (msgLen > 50 && (recvbuff.Length >= 7))
                        {
                            bool foundFrame = false;
                            for (int i = 1; i < recvbuff.Length; i++)
                            {
                                if (recvbuff[i] > 5)
                                    continue;
                                else
                                {
                                    int tempLen = 0;
                                    if (i <= (recvbuff.Length - 5))
                                    {
                                        tempLen = recvbuff[i + 1];
                                        if (recvbuff[i] > 0)
                                            tempLen = (recvbuff[i] << 8) + recvbuff[i + 1];
                                    }

                                    if (tempLen != 0 && (tempLen + 4) <= (recvbuff.Length - i))
                                    {
                                        byte[] temp = new byte[4 + tempLen];
                                        Array.Copy(recvbuff, i, temp, 0, temp.Length);
                                        if (CRCClass.ValidateCRC16(temp))
                                        {
                                            msgAry.Add(temp);

                                            // index is an offset into bf, and the recovered frame
                                            // started at index + i.
                                            index = index + i + temp.Length;
                                            lastIndex = index;

                                            foundFrame = true;
                                            recvbuff = null;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (foundFrame)
                                continue;
                        }

                        // Nothing else can be parsed until more data arrives; recvbuff keeps the
                        // tail.
                        return;
                    }
                }
            }
        }

        UInt32 IProcess.GetMessageID(byte[] rxMsg)
        {
            return getRxMessageID(rxMsg);
        }

        #endregion

        #region Helper

        /// <summary>
        /// 取得回传消息的Command
        /// </summary>
        internal static UInt32 getRxMessageID(byte[] msg)
        {
            // Frames under 5 bytes give 0. Byte 2 is the command, and 0x09 marks a two-byte
            // command: 09 05 gives 0x0905.
            if (msg == null||msg.Length<5) return 0;//解码出现意外可能是出现脏数据
              UInt32 msgID = msg[2];
            if (msg[2] == 0x09) msgID = (UInt32)(0x0900 | msg[3]);//特殊指令集类型
            
            return msgID;
        }

        /// <summary>
        /// 取得回传消息的Data
        /// </summary>
        internal static byte[] getRxMessageData(byte[] msg)
        {
            // Strips the two length bytes, the command (one byte, or two after 0x09), the status
            // byte and the trailing CRC. Example: a 10-byte frame with a one-byte command yields
            // the 4 bytes at offsets 4 to 7.
            if (msg == null||msg.Length<=6) return null;//解码出现意外可能是出现脏数据
            byte[] buff=null;
            if (msg[2] == 0x09)
            {
                if (msg.Length <= 7) return null;
                buff = new byte[msg.Length - 7];
                Array.Copy(msg, 5, buff, 0, buff.Length);
            }
            else
            {
                buff = new byte[msg.Length - 6];
                Array.Copy(msg, 4, buff, 0, buff.Length);
            }
            return buff;
        }

        /// <summary>
        /// MRRF011特有的格式化方法
        /// </summary>
        /// <param name="buff"></param>
        /// <returns></returns>
        internal static byte[] formatData(byte[] buff)
        {
            // Counts one extra byte for each 0x55 or 0x56 and adds one for the leading 0x55
            // marker. Example: 01 55 02 becomes 55 01 56 56 02.
            int i = buff.Length;
            foreach (byte b in buff)
		    {
                if (b == 0x55 || b == 0x56) i++;
		    } 

            byte[] newBuff = new byte[i+1];
            newBuff[0] = 0x55;
            if (i > buff.Length)
            {
                i = 1;
                foreach (byte b in buff)
                {
                    if (b == 0x55)
                    {
                        newBuff[i] = 0x56;
                        i++;
                        newBuff[i] = 0x56;
                    }
                    else if (b == 0x56)
                    {
                        newBuff[i] = 0x56;
                        i++;
                        newBuff[i] = 0x57;
                    }
                    else
                    {
                        newBuff[i] = b;
                    }
                    i++;
                } 
            }
            else
            {
                // With nothing to escape, the input is copied directly after the marker.
                Array.Copy(buff, 0, newBuff, 1, i);
            }

            return newBuff;
        } 


        /// <summary>
        /// MRRF011特有的反格式化方法
        /// </summary>
        /// <param name="buff"></param>
        /// <returns></returns>
        internal static byte[] desFormatData(byte[] buff)
        {
            // Reverses the pair escaping (56 56 becomes 55, 56 57 becomes 56) but does not remove
            // a leading 0x55. When no pairs are found, the same array is returned.
            int j = 0;
            for (int i = 0; i < buff.Length - 1; i++)
            {
                if (buff[i] == 0x56)
                {
                    if (buff[i + 1] == 0x56 || buff[i + 1] == 0x57)
                    {
                        j++;
                        i++;
                    }
                }
            }
            if (j == 0) return buff;
            byte[] newBuff = new byte[buff.Length-j];

            j = 0;
            for (int i = 0; i < buff.Length - 1; i++)
            {
                if (buff[i] == 0x56)
                {
                    if (buff[i + 1] == 0x56)
                    {
                        newBuff[j] = 0x55;
                    }
                    else if (buff[i + 1] == 0x57)
                    {
                        newBuff[j] = 0x56;
                    }
                    i++;
                }
                else
                {
                    newBuff[j] = buff[i];
                }
                j++;
            }
            // The loops stop one byte short, so the final byte is copied here only when a pair did
            // not already consume it.
            if (j < newBuff.Length)
                newBuff[j] = buff[buff.Length - 1];

            return newBuff;
        }

        #endregion
    }
}
