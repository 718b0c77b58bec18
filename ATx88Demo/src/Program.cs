/*
 * Builds one window from the command line and runs it. Each argument is parsed into a DeviceItem
 * and given to ATEAReaderManager.getReader. The list row and a console line then show the returned
 * reader's class name, or "not supported" when it returns null. A framed placeholder in a
 * TransparentPanel sits centred over the list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using com.draderio.lib.reader;
using com.draderio.lib.transport.types;
using ATx88Demo.Custom;

namespace ATx88Demo
{
    /// <summary>
    /// Start window: each argument CONNECTTYPE,NAME,ADDRESS[,PORT] becomes a DeviceItem, and the list
    /// shows the reader class chosen for it.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            ListViewEx list = new ListViewEx { View = View.Details, FullRowSelect = true, Dock = DockStyle.Fill };
            list.Columns.Add("Device", 360);
            list.Columns.Add("Reader", 160);

            foreach (string arg in args)
            {
                string[] parts = arg.Split(',');
                // The match ignores case, so "tcp" works as well as "TCP". An unknown name throws
                // and ends startup before the window opens.
                ConnectType connType = (ConnectType)Enum.Parse(typeof(ConnectType), parts[0], true);
                // A missing fourth field gives port 0; for example "TCP,r1,host" has three parts.
                int port = parts.Length > 3 ? int.Parse(parts[3]) : 0;
                // An argument with fewer than three comma-separated parts throws here.
                DeviceItem item = new DeviceItem(connType, parts[1], parts[2], port, "", false);
                ATEAReader reader = ATEAReaderManager.getReader(item);
                string readerText = reader != null ? reader.GetType().Name : "not supported";
                list.Items.Add(new ListViewItem(new string[] { item.ToString(), readerText }));
                Console.WriteLine(item + " -> " + readerText);
            }

            // Blank placeholder: a grey frame on the white mask colour, which the panel keys out.
            Bitmap placeholder = new Bitmap(64, 64);
            using (Graphics g = Graphics.FromImage(placeholder))
            {
                g.Clear(Color.White);
                g.DrawRectangle(Pens.Gray, 0, 0, 63, 63);
            }
            TransparentPanel panel = new TransparentPanel { Image = placeholder, Size = new Size(80, 80) };

            Form form = new Form { Text = "ATx88Demo", ClientSize = new Size(540, 240) };
            form.Controls.Add(panel);
            form.Controls.Add(list);
            // The panel is added before the docked list, so it is raised to stay visible above it.
            panel.BringToFront();
            // Layout runs on every resize and recentres the panel; at 540x240 an 80x80 panel goes
            // to (230, 80).
            form.Layout += delegate { panel.Location = new Point((form.ClientSize.Width - panel.Width) / 2, (form.ClientSize.Height - panel.Height) / 2); };
            Application.Run(form);
        }
    }
}
