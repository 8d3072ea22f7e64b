/*
 * Starts socat to join two pseudo-terminals and puts the panel on a shown form, connected to one
 * end through its own combo box and button; the other end plays the XBee module. A background
 * thread copies every byte the panel writes into a locked list, which Take consumes in order. Wait
 * pumps form messages while polling a condition. Dispose closes the form, kills socat and closes
 * the far end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using XBeeLib;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace XBeeLib.Tests
{
    /// <summary>
    /// ホストのFormにパネルを載せ、socatのptyペアの片側に接続します。もう片側(Far)はXBeeモジュール役です。
    /// </summary>
    sealed class Rig : IDisposable
    {
        /// <summary>
        /// Together with the process ID, the counter gives each Rig distinct link paths, e.g.
        /// /tmp/xbee_a_&lt;pid&gt;_0 and then _1.
        /// </summary>
        static int count = 0;
        public readonly string Port;
        readonly Process socat;
        readonly FileStream far;
        readonly List<byte> received = new List<byte>();
        public readonly Form Form = new Form();
        public readonly XbeeSerialPortControlPanel Panel = new XbeeSerialPortControlPanel();

        public Rig(bool connect = true)
        {
            string id = Process.GetCurrentProcess().Id + "_" + (count++);
            Port = "/tmp/xbee_a_" + id;
            string farPath = "/tmp/xbee_b_" + id;
            // raw,echo=0 keeps the ptys from echoing or translating bytes, so frames pass
            // unchanged in both directions.
            socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + Port + " pty,raw,echo=0,link=" + farPath) { UseShellExecute = false });
            // socat creates the links asynchronously, so the constructor waits up to 5 s for both
            // paths to exist.
            Assert.True(SpinWait.SpinUntil(() => File.Exists(Port) && File.Exists(farPath), 5000), "socat");
            // A buffer size of 1 turns off FileStream buffering, so writes and reads go straight
            // to the pty.
            far = new FileStream(farPath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            new Thread(ReadFar) { IsBackground = true }.Start();
            Form.Controls.Add(Panel);
            Form.Show();
            if (connect)
            {
                Connect();
                Assert.True(Panel.serialPort.IsOpen);
            }
        }

        void ReadFar()
        {
            byte[] buf = new byte[4096];
            try
            {
                int n;
                while ((n = far.Read(buf, 0, buf.Length)) > 0)
                {
                    // The lock is shared with Take and Pending, which run on the test thread.
                    lock (received) received.AddRange(buf.Take(n));
                }
            }
            catch { }
        }

        public T Find<T>(string name) where T : Control { return (T)Panel.Controls[name]; }
        public void Click(string name) { Find<Button>(name).PerformClick(); }
        public string Log { get { return Find<TextBox>("log_text_box").Text; } }

        public void Connect()
        {
            Find<ComboBox>("COMPortsComboBox").Text = Port;
            Click("Connection_button");
        }

        /// <summary>時間制限つきでメッセージを回し、条件が成り立つのを待ちます。</summary>
        public bool Wait(Func<bool> condition, int ms = 5000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            // Checks the condition every 5 ms for up to ms milliseconds, then returns its final
            // value, so a timeout reads as false.
            while (!condition() && sw.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
            return condition();
        }

        public void WaitLog(string text) { Assert.True(Wait(() => Log.Contains(text)), "ログに「" + text + "」がありません: " + Log); }

        /// <summary>モジュール役がバイト列をそのまま書きます。</summary>
        public void Send(params byte[] raw) { far.Write(raw, 0, raw.Length); far.Flush(); }

        /// <summary>APIフレーム(エスケープなし)をモジュール役が書きます。</summary>
        public void SendFrame(params byte[] data) { Send(Frame(data)); }

        /// <summary>
        /// Frame(0x8A, 0x01) gives 7E 00 02 8A 01 74. No escaping is done, so data containing 0x7E
        /// or 0x7D would be misread; the escape test writes raw bytes with Send instead.
        /// </summary>
        public static byte[] Frame(params byte[] data)
        {
            byte sum = 0xFF;
            foreach (byte b in data) sum -= b;
            return new byte[] { 0x7E, (byte)(data.Length >> 8), (byte)data.Length }.Concat(data).Concat(new[] { sum }).ToArray();
        }

        /// <summary>パネルが書いたバイト列をnバイト受け取ります。</summary>
        public byte[] Take(int n)
        {
            Assert.True(Wait(() => { lock (received) return received.Count >= n; }), "受信がたりません");
            lock (received)
            {
                byte[] r = received.Take(n).ToArray();
                // Removing exactly n bytes leaves any later frame at the front for the next Take.
                received.RemoveRange(0, n);
                return r;
            }
        }

        public int Pending { get { lock (received) return received.Count; } }

        public void Dispose()
        {
            Form.Dispose();
            try { socat.Kill(); } catch { }
            far.Dispose();
        }
    }
}
