/*
 * xUnit tests drive the serial-port panel through a Rig: they write API frames into the far pty
 * end and check the panel's events and log, or read back the bytes the panel writes and compare
 * them with exact frames. The connection tests use the panel's own buttons and combo boxes and
 * check log messages and event counts. The receive tests cover each packet type, escaping,
 * malformed frames and overload. The send tests trace frames byte by byte, including checksums and
 * frame ID wraparound. Receive results are polled with Rig.Wait, which has a time limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using XBeeLib;
using Xunit;
using P = XBeeLib.XbeeSerialPortControlPanel;

namespace XBeeLib.Tests
{
    public class ConnectionTests
    {
        [Fact]
        public void ConnectOpensPortAtRateAndRaisesConnected()
        {
            using (Rig rig = new Rig(false))
            {
                int connected = 0;
                rig.Panel.Connected += delegate { connected++; };
                // The rate goes in as combo box text, and the asserts expect it to reach
                // serialPort.BaudRate as 9600.
                rig.Find<ComboBox>("FlowRateComboBox").Text = "9600";
                rig.Connect();
                Assert.True(rig.Panel.serialPort.IsOpen);
                Assert.Equal(rig.Port, rig.Panel.serialPort.PortName);
                Assert.Equal(9600, rig.Panel.serialPort.BaudRate);
                Assert.Contains("接続しました。", rig.Log);
                Assert.Equal(1, connected);

                // A second connect while open only logs that the port is already connected.
                // Because connected stays at 1, Connected fires only when the port actually opens.
                rig.Connect();
                Assert.Contains("すでに接続しています。", rig.Log);
                Assert.Equal(1, connected);
            }
        }

        [Fact]
        public void BadRateStillConnectsAndUnopenablePortIsLogged()
        {
            using (Rig rig = new Rig(false))
            {
                // A rate that is not a number is logged as abnormal, yet the port must still open,
                // as the IsOpen assert requires.
                rig.Find<ComboBox>("FlowRateComboBox").Text = "速い";
                rig.Connect();
                Assert.Contains("通信速度が異常です。", rig.Log);
                Assert.True(rig.Panel.serialPort.IsOpen);
            }
            using (Rig rig = new Rig(false))
            {
                // Click is used instead of Connect, because Connect would overwrite the combo box
                // with the working pty path. Opening a path that does not exist must log the error
                // and leave the port closed.
                rig.Find<ComboBox>("COMPortsComboBox").Text = "/tmp/xbee_no_such_port";
                rig.Click("Connection_button");
                Assert.Contains("接続中にエラーが発生しました。", rig.Log);
                Assert.False(rig.Panel.serialPort.IsOpen);
            }
        }

        [Fact]
        public void DisconnectClosesLogsAndRaisesDisconnected()
        {
            using (Rig rig = new Rig())
            {
                int disconnected = 0;
                rig.Panel.Disconnected += delegate { disconnected++; };
                rig.Click("disconnection_button");
                Assert.False(rig.Panel.serialPort.IsOpen);
                Assert.Contains(rig.Port + "を切断しました。", rig.Log);
                Assert.Equal(1, disconnected);

                // Clicking again while closed only logs; the count staying at 1 shows that
                // Disconnected fires only when a port is actually closed.
                rig.Click("disconnection_button");
                Assert.Contains("すでに切断しています。", rig.Log);
                Assert.Equal(1, disconnected);

                // disconnectSerialPort()はログに書かずに閉じます。
                rig.Connect();
                string log = rig.Log;
                // The log snapshot is compared after the call, while Disconnected still fires and
                // takes the count to 2.
                rig.Panel.disconnectSerialPort();
                Assert.False(rig.Panel.serialPort.IsOpen);
                Assert.Equal(2, disconnected);
                Assert.Equal(log, rig.Log);
            }
        }

        [Fact]
        public void ClearLogEmptiesWhatAddLogTextWrote()
        {
            using (Rig rig = new Rig(false))
            {
                rig.Panel.addLogText("テスト\r\n");
                Assert.Contains("テスト", rig.Log);
                rig.Click("clearLogButton");
                Assert.Equal("", rig.Log);
            }
        }
    }

    public class ReceiveTests
    {
        [Fact]
        public void Rx16BitPacketRaisesEventAndShowsRssi()
        {
            using (Rig rig = new Rig())
            {
                List<P.RX16BitPacket> got = new List<P.RX16BitPacket>();
                rig.Panel._16BitDataPacketReceived += (s, p) => got.Add(p);
                // The frame is API ID 0x81, source 12 34, RSSI 0x28 (40), options 0x03, payload 48
                // 69. Options 0x03 sets both flags here, while 0x01 in the 64-bit test sets only
                // addressBroadcastFlag, so the panel is expected to read bit 0 as address
                // broadcast and bit 1 as PAN broadcast.
                rig.SendFrame(0x81, 0x12, 0x34, 0x28, 0x03, 0x48, 0x69);
                Assert.True(rig.Wait(() => got.Count == 1));
                Assert.Equal(0x1234, got[0].address);
                Assert.Equal(0x28, got[0].rssi);
                Assert.True(got[0].addressBroadcastFlag);
                Assert.True(got[0].panBroadcastFlag);
                Assert.Equal(new byte[] { 0x48, 0x69 }, got[0].dataArray);
                // The panel shows the RSSI negated, 40 as -40. The bar value fits 92 minus the
                // RSSI: 92 − 40 = 52 here, and 92 − 80 = 12 in the 64-bit test.
                Assert.True(rig.Wait(() => rig.Find<TextBox>("rssiTextBox").Text == "-40"));
                Assert.Equal(52, rig.Find<ProgressBar>("rssiProgressBar").Value);
            }
        }

        [Fact]
        public void Rx64BitPacketRaisesEventAndShowsRssi()
        {
            using (Rig rig = new Rig())
            {
                List<P.RX64BitPacket> got = new List<P.RX64BitPacket>();
                rig.Panel._64BitDataPacketReceived += (s, p) => got.Add(p);
                // The eight address bytes are assembled high byte first into 0x0013A20040A1B2C3.
                // They are followed by RSSI 0x50 (80) and options 0x01, which leaves three payload
                // bytes.
                rig.SendFrame(0x80, 0x00, 0x13, 0xA2, 0x00, 0x40, 0xA1, 0xB2, 0xC3, 0x50, 0x01, 0x01, 0x02, 0x03);
                Assert.True(rig.Wait(() => got.Count == 1));
                Assert.Equal(0x0013A20040A1B2C3UL, got[0].address);
                Assert.Equal(0x50, got[0].rssi);
                Assert.True(got[0].addressBroadcastFlag);
                Assert.False(got[0].panBroadcastFlag);
                Assert.Equal(new byte[] { 0x01, 0x02, 0x03 }, got[0].dataArray);
                Assert.True(rig.Wait(() => rig.Find<TextBox>("rssiTextBox").Text == "-80"));
                Assert.Equal(12, rig.Find<ProgressBar>("rssiProgressBar").Value);
            }
        }

        [Fact]
        public void AtCommandResponsePacksParameterBigEndian()
        {
            using (Rig rig = new Rig())
            {
                List<P.ATCommandResponsePacket> got = new List<P.ATCommandResponsePacket>();
                rig.Panel.ATCommandPacketReceived += (s, p) => got.Add(p);
                // Each response is API ID 0x88, frame ID, two command letters, status, then
                // parameter bytes. MY carries 01 2C, which reads big-endian as 300.
                rig.SendFrame(0x88, 0x05, (byte)'M', (byte)'Y', 0x00, 0x01, 0x2C);
                // Status 0x03 maps to InvalidParameter, and its single byte 0x0C becomes parameter
                // 12.
                rig.SendFrame(0x88, 0x06, (byte)'C', (byte)'H', 0x03, 0x0C);
                // Three- and four-byte parameters are also packed high byte first: 12 34 56
                // becomes 0x123456, and 40 A1 B2 C3 becomes 0x40A1B2C3.
                rig.SendFrame(0x88, 0x07, (byte)'D', (byte)'L', 0x00, 0x12, 0x34, 0x56);
                rig.SendFrame(0x88, 0x08, (byte)'S', (byte)'L', 0x00, 0x40, 0xA1, 0xB2, 0xC3);
                rig.SendFrame(0x88, 0x09, (byte)'N', (byte)'I', 0x00, 0x41, 0x42, 0x43, 0x44, 0x45);
                // WR with status 0x01 and no parameter bytes must give parameter 0 and an empty,
                // non-null parameterArray, since Assert.Empty fails on null.
                rig.SendFrame(0x88, 0x0A, (byte)'W', (byte)'R', 0x01);
                Assert.True(rig.Wait(() => got.Count == 6));

                Assert.Equal(0x05, got[0].frameID);
                Assert.Equal(XBeeATCmd.MY, got[0].cmd);
                Assert.Equal(P.ATCommandResponsePacketStatus.OK, got[0].status);
                Assert.Equal(300u, got[0].parameter);
                Assert.Equal(new byte[] { 0x01, 0x2C }, got[0].parameterArray);

                Assert.Equal(P.ATCommandResponsePacketStatus.InvalidParameter, got[1].status);
                Assert.Equal(0x0Cu, got[1].parameter);
                Assert.Equal(0x123456u, got[2].parameter);
                Assert.Equal(0x40A1B2C3u, got[3].parameter);
                // 5バイト以上はparameterArrayだけに入ります。
                Assert.Equal(0u, got[4].parameter);
                Assert.Equal(5, got[4].parameterArray.Length);
                Assert.Equal(XBeeATCmd.WR, got[5].cmd);
                Assert.Equal(0u, got[5].parameter);
                Assert.Empty(got[5].parameterArray);
            }
        }

        [Fact]
        public void ModemStatusAndTransmitStatusRaiseEvents()
        {
            using (Rig rig = new Rig())
            {
                List<P.ModemStatusPacket> modem = new List<P.ModemStatusPacket>();
                List<P.TransmitStatusPacket> tx = new List<P.TransmitStatusPacket>();
                rig.Panel.modemStatusPacketPacketReceived += (s, p) => modem.Add(p);
                rig.Panel.TransmitStatusPacketReceived += (s, p) => tx.Add(p);
                // Modem status 0x01 maps to WatchdogTimerReset; the transmit status with frame ID
                // 0x07 and status 0x01 maps to NoACKReceived.
                rig.SendFrame(0x8A, 0x01);
                rig.SendFrame(0x89, 0x07, 0x01);
                Assert.True(rig.Wait(() => modem.Count == 1 && tx.Count == 1));
                Assert.Equal(P.ModemStatus.WatchdogTimerReset, modem[0].status);
                Assert.Equal(0x07, tx[0].frameID);
                Assert.Equal(P.TXStatusPacketStatus.NoACKReceived, tx[0].status);
            }
        }

        [Fact]
        public void EscapedBytesAreUndone()
        {
            using (Rig rig = new Rig())
            {
                List<P.RX16BitPacket> got = new List<P.RX16BitPacket>();
                rig.Panel._16BitDataPacketReceived += (s, p) => got.Add(p);
                // ペイロード 7E 7D 11 13、チェックサム 0x11 もエスケープされます。
                rig.Send(0x7E, 0x00, 0x09, 0x81, 0x00, 0x01, 0x4D, 0x00, 0x7D, 0x5E, 0x7D, 0x5D, 0x7D, 0x31, 0x7D, 0x33, 0x7D, 0x31);
                Assert.True(rig.Wait(() => got.Count == 1), rig.Log);
                Assert.Equal(new byte[] { 0x7E, 0x7D, 0x11, 0x13 }, got[0].dataArray);
            }
        }

        [Fact]
        public void BadFramesAreLoggedAndRaiseNoEvent()
        {
            using (Rig rig = new Rig())
            {
                int events = 0;
                rig.Panel._16BitDataPacketReceived += delegate { events++; };
                rig.Panel._64BitDataPacketReceived += delegate { events++; };
                rig.Panel.ATCommandPacketReceived += delegate { events++; };
                rig.Panel.modemStatusPacketPacketReceived += delegate { events++; };
                rig.Panel.TransmitStatusPacketReceived += delegate { events++; };

                // Data 8A 01 needs checksum 0xFF − 0x8B = 0x74, so sending 00 must be reported as
                // a checksum mismatch.
                rig.Send(0x7E, 0x00, 0x02, 0x8A, 0x01, 0x00);
                rig.WaitLog("エラー:チェックサムが合いませんでした。");
                // Length 5 is announced, but 0x7E arrives after one data byte, which is logged as
                // an unexpected header. The bytes after it start a new frame, whose length 00 00
                // is logged as zero size.
                rig.Send(0x7E, 0x00, 0x05, 0x81, 0x7E, 0x00, 0x00);
                rig.WaitLog("エラー:ヘッダ部が予期しないタイミングで届きました。");
                rig.WaitLog("エラー:フレーム部のデータサイズが0です。");
                // 長さ0x0100は上位バイトが8ビットずれるので255を超えます。
                rig.Send(0x7E, 0x01, 0x00, 0x8A, 0x01, 0x74, 0x00);
                rig.WaitLog("エラー:フレーム部のデータサイズが大きすぎます。");
                // API ID 0x42 is logged as undefined, while 0x97 is logged as a warning for a
                // packet that is not implemented.
                rig.SendFrame(0x42);
                rig.WaitLog("定義されていないパケットが受信されました。");
                rig.SendFrame(0x97, 0x01);
                rig.WaitLog("警告:未実装であるパケットが受信されました。");
                // A 16-bit receive frame with address, RSSI and options but no payload byte is
                // rejected as a bad length, and every raw byte is logged in hyphenated hex. The
                // 64-bit case is checked only up to its first two bytes.
                rig.SendFrame(0x81, 0x12, 0x34, 0x28, 0x00);
                rig.WaitLog("パケット長が異常です。RawReadData:81-12-34-28-00");
                rig.SendFrame(0x80, 0, 0, 0, 0, 0, 0, 0, 1, 0x28, 0x00);
                rig.WaitLog("パケット長が異常です。RawReadData:80-00");

                // This valid modem status frame must be the only event, which shows that none of
                // the bad frames raised one and that parsing recovered after them.
                rig.SendFrame(0x8A, 0x00);
                Assert.True(rig.Wait(() => events == 1));
            }
        }

        [Fact]
        public void OverloadClearsBufferOrDisconnects()
        {
            using (Rig rig = new Rig())
            {
                // 5000 zero bytes contain no header. The 500 ms sleep keeps Wait from pumping form
                // messages until all of them have arrived. By default the panel is expected to
                // clear its buffer and stay connected.
                rig.Send(new byte[5000]);
                Thread.Sleep(500);
                rig.WaitLog("処理落ちが発生したのでバッファをクリアしました。");
                Assert.True(rig.Panel.serialPort.IsOpen);
            }
            using (Rig rig = new Rig())
            {
                // With StopOnOverLoad set, the same flood must close the port instead.
                rig.Panel.StopOnOverLoad = true;
                rig.Send(new byte[5000]);
                Thread.Sleep(500);
                rig.WaitLog("処理落ちが発生したので切断しました。");
                Assert.False(rig.Panel.serialPort.IsOpen);
            }
        }
    }

    public class SendTests
    {
        [Fact]
        public void TxPacketsAreEscapedWithChecksumAndFrameIdCycles()
        {
            using (Rig rig = new Rig())
            {
                // The first TX uses frame ID 1: 7E, length 00 09, API 01, ID 01, address 12 34,
                // options 00, then the four escaped payload bytes. The unescaped sum is 0x167, so
                // the checksum is 0xFF − 0x67 = 0x98.
                Assert.Equal(1, rig.Panel.send16BitAddressTxPacket(0x1234, new byte[] { 0x7E, 0x7D, 0x11, 0x13 }));
                Assert.Equal(new byte[] { 0x7E, 0x00, 0x09, 0x01, 0x01, 0x12, 0x34, 0x00, 0x7D, 0x5E, 0x7D, 0x5D, 0x7D, 0x31, 0x7D, 0x33, 0x98 }, rig.Take(17));
                // This frame uses frame ID 2. DisableACK sets options to 0x01, and address byte
                // 0x13 is escaped to 7D 33. The 12 unescaped bytes sum to 0x34F, giving checksum
                // 0xFF − 0x4F = 0xB0.
                Assert.Equal(2, rig.Panel.send64BitAddressTxPacket(0x0013A20040A1B2C3UL, new byte[] { 0x41 }, P.XBeeTX64BitRequestPacketOptions.DisableACK));
                Assert.Equal(new byte[] { 0x7E, 0x00, 0x0C, 0x00, 0x02, 0x00, 0x7D, 0x33, 0xA2, 0x00, 0x40, 0xA1, 0xB2, 0xC3, 0x01, 0x41, 0xB0 }, rig.Take(17));

                // 100バイトを超えると送らずに例外になりますが、フレームIDは進みます(3..255)。
                for (int i = 3; i <= 255; i++)
                {
                    Assert.Throws<ArgumentOutOfRangeException>(() => rig.Panel.send16BitAddressTxPacket(1, new byte[101]));
                }
                // This call takes the ID after 255, which wraps to 1 and skips 0, so the next send
                // returns 2.
                Assert.Throws<ArgumentOutOfRangeException>(() => rig.Panel.send64BitAddressTxPacket(1, new byte[101]));
                Assert.Equal(2, rig.Panel.send16BitAddressTxPacket(1, new byte[] { 0x41 }));
                // The successful frame is 10 bytes: 3 header bytes, data 01 02 00 01 00 41, and
                // checksum 0xFF − 0x45 = 0xBA. Pending 0 shows that the rejected calls wrote
                // nothing.
                Assert.Equal(10, rig.Take(10).Length);
                Assert.Equal(0, rig.Pending);
            }
        }

        [Fact]
        public void SendingWhileDisconnectedIsLogged()
        {
            using (Rig rig = new Rig(false))
            {
                rig.Panel.send16BitAddressTxPacket(0x1234, new byte[] { 0x41 });
                Assert.Contains("エラー:接続していません。", rig.Log);
            }
        }

        [Fact]
        public void AtCommandIsBuiltAndSent()
        {
            using (Rig rig = new Rig())
            {
                P panel = rig.Panel;
                // The frame data 08 01 49 44 33 32 sums to 0xFB, giving checksum 0x04; this first
                // AT command gets frame ID 1.
                Assert.Equal(1, panel.sendAtCommand(panel.CreateATCommandData(XBeeATCmd.ID, (UInt16)0x3332)));
                Assert.Equal(new byte[] { 0x7E, 0x00, 0x06, 0x08, 0x01, 0x49, 0x44, 0x33, 0x32, 0x04 }, rig.Take(10));
                Assert.Throws<ArgumentOutOfRangeException>(() => panel.sendAtCommand(new byte[101]));

                // Command letters become their ASCII codes, so 'N' 'I' gives 4E 49, and every enum
                // overload yields the same two letters. Numeric values are appended big-endian in
                // their own width: a Byte adds one byte, a UInt16 two and a UInt32 four.
                Assert.Equal(new byte[] { 0x4E, 0x49 }, panel.CreateATCommandData('N', 'I'));
                Assert.Equal(new byte[] { 0x4E, 0x49, 0x61, 0x62 }, panel.CreateATCommandData('N', 'I', new byte[] { 0x61, 0x62 }));
                Assert.Equal(new byte[] { 0x46, 0x52 }, panel.CreateATCommandData(XBeeATCmd.FR));
                Assert.Equal(new byte[] { 0x53, 0x48 }, panel.CreateATCommandData(XBeeATCmdReadOnly.SH));
                Assert.Equal(new byte[] { 0x43, 0x48 }, panel.CreateATCommandData(XBeeATCmd1byte.CH));
                Assert.Equal(new byte[] { 0x4D, 0x59 }, panel.CreateATCommandData(XBeeATCmd2byte.MY));
                Assert.Equal(new byte[] { 0x44, 0x4C }, panel.CreateATCommandData(XBeeATCmd4byte.DL));
                Assert.Equal(new byte[] { 0x43, 0x48, 0x0C }, panel.CreateATCommandData(XBeeATCmd.CH, (Byte)0x0C));
                Assert.Equal(new byte[] { 0x44, 0x4C, 0x12, 0x34, 0x56, 0x78 }, panel.CreateATCommandData(XBeeATCmd.DL, 0x12345678u));
                Assert.Equal(new byte[] { 0x4E, 0x49, 0x61 }, panel.CreateATCommandData(XBeeATCmd.NI, new byte[] { 0x61 }));
                Assert.Equal(new byte[] { 0x43, 0x48, 0x0C }, panel.CreateATCommandData(XBeeATCmd1byte.CH, (Byte)0x0C));
                Assert.Equal(new byte[] { 0x49, 0x44, 0x33, 0x32 }, panel.CreateATCommandData(XBeeATCmd2byte.ID, (UInt16)0x3332));
                Assert.Equal(new byte[] { 0x44, 0x48, 0x00, 0x13, 0xA2, 0x00 }, panel.CreateATCommandData(XBeeATCmd4byte.DH, 0x0013A200u));
            }
        }
    }
}
