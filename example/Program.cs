/*
 * Hosts the serial-port panel in a 360×480 window and turns each received packet type into one
 * line of the panel's log. Once the panel reports a connection, it reads MY, sets ID to 0x3332,
 * sends FR (software reset), and sends "hello" to 16-bit address 0x0002 and "world" to a 64-bit
 * address.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace XBeeLib.Example
{
    /// <summary>
    /// ホストプログラムの例です。パネルをFormに載せ、受信したパケットをパネルのログに書き、接続したらいくつか送ります。
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Form form = new Form();
            form.Text = "XBeeLib";
            form.ClientSize = new System.Drawing.Size(360, 480);
            XbeeSerialPortControlPanel panel = new XbeeSerialPortControlPanel();
            panel.Dock = DockStyle.Fill;
            form.Controls.Add(panel);

            // The rssi field holds the magnitude, so RSSI 0x28 prints as RSSI:-40; X4 pads the
            // address to four hex digits, and the payload is read as ASCII.
            panel._16BitDataPacketReceived += (s, p) => panel.addLogText(
                "16ビット受信 " + p.address.ToString("X4") + " RSSI:-" + p.rssi + " " + Encoding.ASCII.GetString(p.dataArray) + "\r\n");
            panel._64BitDataPacketReceived += (s, p) => panel.addLogText(
                "64ビット受信 " + p.address.ToString("X16") + " RSSI:-" + p.rssi + " " + Encoding.ASCII.GetString(p.dataArray) + "\r\n");
            panel.ATCommandPacketReceived += (s, p) => panel.addLogText(
                "ATコマンド応答 ID:" + p.frameID + " " + p.cmd + " " + p.status + " " + BitConverter.ToString(p.parameterArray) + "\r\n");
            panel.modemStatusPacketPacketReceived += (s, p) => panel.addLogText("モデムステータス " + p.status + "\r\n");
            panel.TransmitStatusPacketReceived += (s, p) => panel.addLogText("送信ステータス ID:" + p.frameID + " " + p.status + "\r\n");

            panel.Connected += delegate
            {
                panel.sendAtCommand(panel.CreateATCommandData(XBeeATCmd.MY));
                // The UInt16 overload appends the value high byte first, so the parameter bytes
                // are 33 32.
                panel.sendAtCommand(panel.CreateATCommandData(XBeeATCmd2byte.ID, (UInt16)0x3332));
                panel.sendAtCommand(panel.CreateATCommandData(XBeeATCmd.FR));
                panel.send16BitAddressTxPacket(0x0002, Encoding.ASCII.GetBytes("hello"));
                panel.send64BitAddressTxPacket(0x0013A20040A1B2C3, Encoding.ASCII.GetBytes("world"));
            };

            Application.Run(form);
        }
    }
}
