/*
 * Streams a firmware file to the reader in 128-byte numbered packets and then resets it. The
 * file-path constructor sets the message type and body and attaches two handlers. OnExecuting
 * first sends a bare FirmwareUpgrade_800, then sends each chunk as a FirmwareUpgrading packet with
 * up to three attempts; OnExecuted waits 500 ms and sends ResetReader_800. FirmwareUpgrading puts
 * a four-byte big-endian packet index before the data.
 */
using System;
using System.IO;
using Draderio.NetAPI.Core;

namespace Draderio.NetAPI.Protocol.IRP1 {
    /// <summary>
    /// 实现固件升级
    /// </summary>
    public class FirmwareUpgrade_800 : BaseMessage {
        /// <summary>
        /// Read again by OnExecuting when the data is streamed; the existence check happens only in
        /// the constructor.
        /// </summary>
        private string fileName = "";   //文件名

        public FirmwareUpgrade_800() {
            // Used for the bare message sent from OnExecuting; this constructor attaches no
            // handlers, so sending it does not start another upload.
            isReturn = false;
        }

        /// <summary>
        /// 构造函数，构造固件升级
        /// </summary>
        /// <param name="fileName">固件文件</param>
        public FirmwareUpgrade_800(string fileName) {
            this.fileName = fileName;
            if (!File.Exists(fileName))
                throw new Exception("The file does not exist.");

            msgType = 0x0910;
            msgBody = new byte[] { 0xff, 0xff, 0xff, 0xff, 0x00, 0x00, 0x00, 0x00 };
            OnExecuting += new EventHandler(FirmwareUpgrade_800_OnExecuting);
            OnExecuted += new EventHandler(FirmwareUpgrade_800_OnExecuted);
        }

        private void FirmwareUpgrade_800_OnExecuted(object sender, EventArgs e) {
            System.Threading.Thread.Sleep(500);
            ResetReader_800 reset = new ResetReader_800();
            var reader = (Reader)sender;
            reader.Send(reset);
        }

        private void FirmwareUpgrade_800_OnExecuting(object sender, EventArgs e) {
            var reader = (Reader)sender;
            var firmware = new FirmwareUpgrade_800();
            // A failed send here aborts before the file is opened.
            if (!reader.Send(firmware)) {
                throw new Exception("Message sending failed.");
            }

            byte[] buffer = null;
            try {
                using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read)) {
                    long fileLength = stream.Length;
                    int sentLength = 0;
                    int packetNumber = 1;

                    do {
                        // Chunks are 128 bytes except the last: a 300-byte file gives packets 1
                        // and 2 of 128 bytes and packet 3 of 44 bytes.
                        if (fileLength >= 128)
                            buffer = new byte[128];
                        else
                            buffer = new byte[fileLength];

                        stream.Read(buffer, 0, buffer.Length);

                        // On the third failed attempt the packet's status code is copied onto this
                        // message before throwing, so callers can inspect it.
                        for (int i = 0; i < 3; i++) {
                            var upgrade = new FirmwareUpgrading(packetNumber, buffer);
                            if (reader.Send(upgrade)) {
                                sentLength += buffer.Length;
                                fileLength -= buffer.Length;
                                packetNumber++;
                                break;
                            }
                            else {
                                if (i == 2) {
                                    statusCode = upgrade.StatusCode;
                                    throw new Exception("Data transmission failure.");
                                }
                            }
                        }
                    }
                    while (fileLength > 0);
                }
            }
            catch (FileNotFoundException ex) {
                // A missing file is written to the console and the exception is rethrown to the
                // sender.
                Console.WriteLine(ex.Message);
                throw;
            }
        }
    }

    /// <summary>
    /// 实现下载固件文件
    /// </summary>
    public class FirmwareUpgrading : BaseMessage {
        /// <summary>
        /// 构造函数，构造下载固件文件消息
        /// </summary>
        /// <param name="ptr">文件索引</param>
        /// <param name="data">文件内容</param>
        public FirmwareUpgrading(int ptr, byte[] data) {
            // Body layout is the index as four big-endian bytes, then the data; index 258 becomes
            // 00 00 01 02.
            msgBody = new byte[4 + data.Length];
            msgBody[0] = (byte)((ptr >> 24) & 0xff);
            msgBody[1] = (byte)((ptr >> 16) & 0xff);
            msgBody[2] = (byte)((ptr >> 8) & 0xff);
            msgBody[3] = (byte)(ptr & 0xff);
            Array.Copy(data, 0, msgBody, 4, data.Length);
        }
    }
}
