/*
 * Uploads an ARM9 firmware file. OnExecuting validates the file name, sends a 19-byte header as
 * packet 0, then sends the file in 128-byte packets numbered from 1, trying each up to three times
 * with a timeout argument of 2000 per send. OnExecuted waits 500 ms and sends ResetReader_800. The
 * file-path constructor sets the message type and body and attaches both handlers.
 * FirmwareUpgrading_ARM9 builds each packet as a four-byte big-endian index followed by the data.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// 实现ARM9固件升级
    /// </summary>
    public class FirmwareUpgrade_ARM9 : BaseMessage
    {
        private string fileName = "";

        public FirmwareUpgrade_ARM9()
        {
            // Only isReturn is set here; this constructor attaches no handlers.
            isReturn = false;
        }

        /// <summary>
        /// 构造函数  构造固件升级
        /// </summary>
        /// <param name="fileName">固件文件</param>
        public FirmwareUpgrade_ARM9(string fileName)
        {
            this.fileName = fileName;
            if (!File.Exists(fileName))
                throw new Exception("The file does not exist.");

            msgType = 0x6D;
            msgBody = new byte[] { 0xff, 0xff, 0xff, 0xff, 0x00, 0x00, 0x00, 0x00 };
            OnExecuting += new EventHandler(FirmwareUpgrade_ARM9_OnExecuting);
            OnExecuted += new EventHandler(FirmwareUpgrade_ARM9_OnExecuted);
        }

        private void FirmwareUpgrade_ARM9_OnExecuted(object sender, EventArgs e)
        {
            System.Threading.Thread.Sleep(500);
            ResetReader_800 reset = new ResetReader_800();
            var reader = (Reader)sender;
            reader.Send(reset);
        }

        private void FirmwareUpgrade_ARM9_OnExecuting(object sender, EventArgs e)
        {
            // Shrinks to the remaining length for the final packet, which is why it is a local
            // reset on each upload.
            int packetLength = 128;
            const string regString = @"^XC-\w*svn\d{3}_upg$";

            //检查文件名格式是否正确
            string fileName = this.fileName.Substring(this.fileName.LastIndexOf('\\') + 1);
            // Only the part after the last backslash is checked. XC-ab12svn305_upg passes: it has
            // the XC- prefix, word characters, svn plus exactly three digits, then _upg at the
            // end.
            if (!Regex.IsMatch(fileName, regString))
                throw new Exception("Invalid file.");

            var reader = (Reader)sender;
            var para = new byte[19];
            para[0] = 0x00;
            para[1] = 0xa5;
            para[2] = 0xc3;
            // Six characters starting at the first "svn", such as svn305, stored as ASCII in
            // para[3..8].
            var svnNumber = fileName.Substring(fileName.IndexOf("svn"), 6);
            svnNumber = svnNumber.ToLower();
            var svnNoBytes = System.Text.Encoding.ASCII.GetBytes(svnNumber);
            Array.Copy(svnNoBytes, 0, para, 3, 6);
            byte[] fileArray = File.ReadAllBytes(this.fileName);

            // Ceiling division: a 300-byte file gives 2 full packets plus one partial, so
            // packetCount is 3.
            int packetCount = fileArray.Length / packetLength;
            if (fileArray.Length % packetLength > 0)
                packetCount++;
            // Bytes 9-12 hold the packet count and bytes 13-16 the file length, both big-endian;
            // bytes 17-18 hold the CRC16 of the whole file as returned by CRCClass.
            para[9] = (byte)((packetCount >> 24) & 0xff);
            para[10] = (byte)((packetCount >> 16) & 0xff);
            para[11] = (byte)((packetCount >> 8) & 0xff);
            para[12] = (byte)(packetCount & 0xff);
            para[13] = (byte)((fileArray.Length >> 24) & 0xff);
            para[14] = (byte)((fileArray.Length >> 16) & 0xff);
            para[15] = (byte)((fileArray.Length >> 8) & 0xff);
            para[16] = (byte)(fileArray.Length & 0xff);
            var crc16 = CRCClass.GetCRC16(fileArray);
            para[17] = crc16[0];
            para[18] = crc16[1];
            // The header goes out as packet index 0, so data packets start at 1.
            var upgrade = new FirmwareUpgrading_ARM9(0, para);
            if (!reader.Send(upgrade, 2000)) {
                throw new Exception("Message sending failed.");
            }

            byte[] buffer = null;
            try {
                int sendLength = 0;
                int packetNumber = 1;

                while (sendLength < fileArray.Length) {
                    // For the last packet of a 300-byte file this gives 300 - 256 = 44 bytes.
                    if (fileArray.Length - sendLength < packetLength)
                        packetLength = fileArray.Length - sendLength;

                    buffer = new byte[packetLength];
                    Array.Copy(fileArray, sendLength, buffer, 0, packetLength);
                    for (int i = 0; i < 3; i++) {
                        var firmware = new FirmwareUpgrading_ARM9(packetNumber, buffer);
                        if (reader.Send(firmware, 2000)) {
                            sendLength += packetLength;
                            packetNumber++;
                            break;
                        }
                        else {
                            // After the third failed attempt the packet's status code is copied
                            // onto this message and the upload stops with an exception.
                            if (i == 2) {
                                statusCode = firmware.StatusCode;
                                throw new Exception("Data transmission failure.");
                            }
                        }
                    }
                }
            }
            catch (FileNotFoundException ex) {
                // Writes the message to the console and returns without rethrowing.
                Console.WriteLine(ex.Message);
            }
        }
    }

    /// <summary>
    /// 实现ARM9下载固件文件
    /// </summary>
    public class FirmwareUpgrading_ARM9 : BaseMessage
    {
        /// <summary>
        /// 构造函数，构造ARM9下载固件文件消息
        /// </summary>
        /// <param name="ptr">文件索引</param>
        /// <param name="data">文件内容</param>
        public FirmwareUpgrading_ARM9(int ptr, byte[] data)
        {
            // Same layout as FirmwareUpgrading: the big-endian index, then the data; a null data
            // array throws when its length is read.
            msgBody = new byte[4 + data.Length];
            msgBody[0] = (byte)((ptr >> 24) & 0xff);
            msgBody[1] = (byte)((ptr >> 16) & 0xff);
            msgBody[2] = (byte)((ptr >> 8) & 0xff);
            msgBody[3] = (byte)(ptr & 0xff);
            Array.Copy(data, 0, msgBody, 4, data.Length);
        }
    }
}
