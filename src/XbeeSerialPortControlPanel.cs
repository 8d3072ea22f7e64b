/*
 * Connects a Windows Forms control to an XBee radio over a serial port, decodes incoming API
 * frames into typed packet events, and builds and sends outgoing API frames. Received bytes come
 * from the SerialPort DataReceived handler when UseSerialInterrupt is set, and from a 50 ms UI
 * timer that drains the port. Both paths feed the same byte-by-byte decoder in readSerialData
 * while holding the serialPort lock, so its shared state is never updated by two threads at once.
 * A checksum-verified frame is copied and handed to readedPacket, which switches on its first byte
 * and raises the matching event on the UI thread through BeginInvoke. Outgoing frames are built as
 * byte lists with length and checksum, then escaped and written under the same lock by
 * SendXBeeWithEscape. The port must first be opened with the connect button, or a send only logs
 * an error.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.IO.Ports;
using System.ComponentModel;

namespace XBeeLib
{
    public partial class XbeeSerialPortControlPanel : UserControl
    {
        /// <summary>
        /// Read only by serialPort_DataReceived. When false, incoming bytes are left for
        /// timer1_Tick, which polls whatever this flag is set to.
        /// </summary>
        private bool useSerialInterrupt = true;
        /// <summary>
        /// Checked in timer1_Tick only when StopOnOverLoad is false. When set, an overloaded read
        /// is dropped without being fed to the frame decoder.
        /// </summary>
        private bool clearBufOnOverLoad = true;
        /// <summary>
        /// Takes precedence over clearBufOnOverLoad. When true, an overloaded timer read closes the
        /// port and logs instead.
        /// </summary>
        private bool stopOnOverLoad = false;

        /// <summary>
        /// Raised on the UI thread through BeginInvoke, after the source address, RSSI, option bits
        /// and payload have been split out of the frame.
        /// </summary>
        [Description("16ビットアドレスモードのパケットを受信したときに発生します。")]
        public event _16BitAddressRxPacketEventHandler _16BitDataPacketReceived = null;

        /// <summary>
        /// Raised on the UI thread through BeginInvoke, with the eight address bytes joined
        /// big-endian and the payload starting at frame index 11.
        /// </summary>
        [Description("64ビットアドレスモードのパケットを受信したときに発生します。")]
        public event _64BitAddressRxPacketEventHandler _64BitDataPacketReceived = null;

        /// <summary>
        /// Raised on the UI thread for frames of at least five bytes. The packet itself is built
        /// inside the queued delegate.
        /// </summary>
        [Description("ATコマンドパケットを受信したときに発生したときに発生します。")]
        public event ATCommandResponsePacketEventHandler ATCommandPacketReceived = null;

        /// <summary>
        /// Raised on the UI thread for frames of at least two bytes, with the status byte cast to
        /// ModemStatus.
        /// </summary>
        [Description("ModemStatusパケッを受信したときに発生します。")]
        public event ModemStatusPacketEventHandler modemStatusPacketPacketReceived = null;

        /// <summary>
        /// Raised synchronously from Connection_button_Click after Open succeeds, with serialPort
        /// as sender and null event args.
        /// </summary>
        [Description("COMポートに接続したときに発生します。")]
        public event EventHandler Connected = null;

        /// <summary>
        /// Raised synchronously after Close succeeds, from either the disconnect button or
        /// disconnectSerialPort, with serialPort as sender.
        /// </summary>
        [Description("COMポートを切断したときに発生します。")]
        public event EventHandler Disconnected = null;

        /// <summary>
        /// Carries the frame ID that a send method returned, so a caller can match the result to
        /// its send.
        /// </summary>
        [Description("送信ステータスパケットを受信したときに発生します。")]
        public event TransmitStatusPacketEventHandler TransmitStatusPacketReceived = null;

        [DefaultValue(true)]
        [Description("SerialPortのDataReceivedイベントを利用して処理をするかどうか示します。応答速度は上がるが、フリーズしやすくなる。")]
        public bool UseSerialInterrupt{
            get{ return useSerialInterrupt; }
            set{ useSerialInterrupt = value; }
        }

        [DefaultValue(true)]
        [Description("受信バッファあふれ時、受信バッファを一度クリアするかどうか示します。")]
        public bool ClearBufOnOverLoad
        {
            get { return clearBufOnOverLoad; }
            set { clearBufOnOverLoad = value; }
        }

        [DefaultValue(false)]
        [Description("受信バッファあふれ時、COMポートを自動的に閉じるかどうか示します。")]
        public bool StopOnOverLoad
        {
            get { return stopOnOverLoad; }
            set { stopOnOverLoad = value; }
        }

        /// <summary>
        /// States of the receive decoder, advanced one byte at a time by readSerialData: delimiter,
        /// two length bytes, payload, then a single checksum byte.
        /// </summary>
        private enum XBeeReadState : byte 
        { ReadHead,
          ReadDataSizeMSB,
          ReadDataSizeLSB,
          ReadData,
          ReadCheckSum
        }

        /// <summary>
        /// Decoder state shared by the DataReceived and timer paths. Both touch it only while
        /// holding the serialPort lock.
        /// </summary>
        XBeeReadState readState = XBeeReadState.ReadHead;
        /// <summary>
        /// Set by a 0x7D byte. The next ordinary byte is XORed with 0x20 and the flag clears. A
        /// 0x7E also clears it.
        /// </summary>
        Boolean escapeFlag = false;

        /// <summary>
        /// Payload length built big-endian from the two length bytes. It is rejected when above
        /// frameDataArray.Length (255) or when it is 0.
        /// </summary>
        UInt16 frameSize = 0;
        /// <summary>
        /// Count of payload bytes stored so far. When it equals frameSize, the decoder expects the
        /// checksum next.
        /// </summary>
        UInt16 frameGetedCnt = 0;
        /// <summary>
        /// Starts at 255 and has each payload byte subtracted. For payload bytes 0x10 and 0x20 it
        /// ends at 0xFF - 0x30 = 0xCF, which must equal the received checksum byte.
        /// </summary>
        Byte frameCheckSum = 0;
        /// <summary>
        /// Reused for every frame. The completed payload is copied out before it is handed on,
        /// because the next frame overwrites this array.
        /// </summary>
        Byte[] frameDataArray = new Byte[255];

        /// <summary>
        /// Last ID handed out by getTxFrameID. Because it starts at 0, the first send gets 1.
        /// </summary>
        private Byte frameID = 0;
        /// <summary>
        /// RSSI byte of the latest 16- or 64-bit receive frame, written on the UI thread and shown
        /// by timer1_Tick. It stays 255 until such a frame arrives.
        /// </summary>
        private Byte lastRssi = 255;

        /// <summary>
        /// Frame-type byte written right after the two length bytes of an outgoing frame.
        /// </summary>
        public enum XBeeTXCmdID : byte
        {
         TX64BitRequestPacket = 0x00,
         TX16BitRequestPacket = 0x01,
         ATCommand = 0x08,
         ATCommandQueueParameterValuePacket = 0x09,
         RemoteATCommandRequestPacket = 0x17
        }
        
        /// <summary>
        /// Compared with the first payload byte in readedPacket to choose a decoder. Any other
        /// value goes to the default branch and is logged as a hex dump.
        /// </summary>
        public enum XBeeRXCmdID : byte
        {
         ATCommandResponsePacket = 0x88,
         RemoteCommandResponsePacket = 0x97,
         ModemStatusPacket = 0x8A,
         TXStatusPacket = 0x89,
         RX64BitPacket = 0x80,
         RX16BitPacket = 0x81
        }

        /// <summary>
        /// Byte count found waiting on the port at the last timer tick with the port open, taken
        /// before any overload handling.
        /// </summary>
        public int lastFifoBufBytes = 0;

        public XbeeSerialPortControlPanel()
        {
            // Must come first, because serialPort and the combo boxes are created in
            // InitializeComponent.
            InitializeComponent();

            // Applies only to string-based SerialPort calls. The frame code reads and writes raw
            // bytes.
            serialPort.Encoding = System.Text.Encoding.ASCII;

            // Ports are listed once, at construction. Ports added later do not appear in
            // COMPortsComboBox.
            string[] portList = SerialPort.GetPortNames();
            foreach (string portName in portList)
            {
                COMPortsComboBox.Items.Add(portName);
            }
            // The first port is selected only when at least one exists. Otherwise the
            // combo box text stays empty.
            if (portList.Length != 0)
            {
                COMPortsComboBox.Text = portList[0];
            }

            this.Disposed += new EventHandler(UnloadControl);

            useSerialInterrupt = true;
        }


        /// <summary>
        /// Runs on a SerialPort worker thread rather than the UI thread, so log output here goes
        /// through addLogTextBeginInvoke. Bytes are read one at a time until the driver reports
        /// none left, under the same lock as the timer, so the two readers never interleave bytes
        /// in the decoder.
        /// </summary>
        private void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            lock (serialPort)
            {
                try
                {
                    // With interrupts off, the event still fires but reads nothing, leaving the
                    // bytes for timer1_Tick.
                    if (useSerialInterrupt)
                    {
                        while (serialPort.BytesToRead != 0)
                        {
                            readSerialData((byte)serialPort.ReadByte());
                        }
                    }
                }
                catch
                {
                    // An exception ends this batch, but the decoder state is kept, so a partly
                    // read frame continues with the next byte that arrives.
                    addLogTextBeginInvoke("エラー:シリアルデータの読み出し処理中に例外エラーが発生しました。\r\n");
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread every 50 ms, because timer1 is a Windows Forms timer enabled in
        /// the designer. It refreshes the RSSI display, then, if the port is open, reads everything
        /// buffered in a single call and feeds it to the decoder.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Shown as a negative number: a lastRssi of 40 displays as -40.
            rssiTextBox.Text = ((-lastRssi).ToString());
            // The bar is rssiProgressBar.Maximum (92) minus RSSI, clamped at 0.
            // For example, RSSI 40 gives 52. The initial lastRssi of 255 gives an empty bar.
            if (lastRssi <= rssiProgressBar.Maximum)
            {
                rssiProgressBar.Value = rssiProgressBar.Maximum - lastRssi;
            }
            else
            {
                rssiProgressBar.Value = 0;
            }

            int i, j;
            Byte[] readData;

            // Same lock as the DataReceived handler and the senders, so bytes reach readSerialData
            // in arrival order and never overlap a write, connect or disconnect.
            lock (serialPort)
            {
                if (serialPort.IsOpen == false)
                {
                    return ;
                }

                i = 0;
                // A snapshot. Bytes that arrive after this point are left for the next tick or for
                // the DataReceived handler.
                j = serialPort.BytesToRead;
                lastFifoBufBytes = j;

                readData = new byte[j];

                if (j != 0)
                {
                    serialPort.Read(readData, 0, j);
                }
                // Overload test. With the SerialPort default ReadBufferSize of 4096, a snapshot of
                // 3996 bytes or more counts. If neither overload option is set, the bytes are
                // decoded as usual.
                if (j >= (serialPort.ReadBufferSize -100))
                {
                    if (StopOnOverLoad)
                    {
                        // Closes the port without raising Disconnected. addLogText is called
                        // directly because this handler already runs on the UI thread.
                        serialPort.Close();
                        addLogText("処理落ちが発生したので切断しました。\n");
                        return;
                    }
                    else if (clearBufOnOverLoad)
                    {
                        // The bytes were already taken off the port by Read above, so returning
                        // here discards them without decoding.
                        addLogText("処理落ちが発生したのでバッファをクリアしました。\n");
                        return;
                    }
                }

                // Feeds the snapshot in order. The decoder keeps its state between calls, so a
                // frame split across several reads is completed on a later tick.
                while (i != j)
                {
                    readSerialData(readData[i]);
                    i++;
                }
            }

        }

        /// <summary>
        /// Byte-at-a-time frame decoder; callers hold the serialPort lock. It undoes escaping,
        /// tracks length, payload and checksum, and on a match passes a fresh copy of the payload
        /// to readedPacket. A bad length or checksum is logged through BeginInvoke, and the decoder
        /// then waits for the next 0x7E.
        /// </summary>
        private void readSerialData(byte data)
        {
            //受信データ処理
            if (data == 0x7E) //ヘッダ
            {
                // A raw 0x7E always restarts the decoder, even in the middle of a frame. The
                // partial frame is abandoned after the warning is logged.
                escapeFlag = false;
                if (readState != XBeeReadState.ReadHead)
                {
                    addLogTextBeginInvoke("エラー:ヘッダ部が予期しないタイミングで届きました。\r\n");
                }
                readState = XBeeReadState.ReadDataSizeMSB;
            }
            else if (data == 0x7D) //エスケープ処理
            {
                // The escape byte itself is not stored. It only marks the byte that follows it.
                escapeFlag = true;
            }
            else
            {
                if (escapeFlag == true) //エスケープ処理
                {
                    // For example, 0x7D 0x5E decodes to 0x7E, and 0x7D 0x31 decodes to 0x11.
                    data ^= 0x20;
                    escapeFlag = false;
                }

                switch (readState)
                {
                    case XBeeReadState.ReadDataSizeMSB:
                        // Overwrites any earlier size, so the LSB step can simply add to it.
                        frameSize = (UInt16)(data << 8);
                        readState = XBeeReadState.ReadDataSizeLSB;
                        break;
                    case XBeeReadState.ReadDataSizeLSB:
                        // For length bytes 0x00 0x0A, frameSize becomes 10.
                        frameSize += data;
                        // A larger frame would overrun frameDataArray, so the size is refused and
                        // the decoder ignores bytes until the next delimiter.
                        if (frameSize > frameDataArray.Length)
                        {
                            addLogTextBeginInvoke("エラー:フレーム部のデータサイズが大きすぎます。\r\n");
                            readState = XBeeReadState.ReadHead;
                        }
                        else if (frameSize != 0)
                        {
                            //ペイロードがあるなら
                            frameGetedCnt = 0;
                            // Checksum seed. Each payload byte is subtracted from it in the
                            // ReadData step.
                            frameCheckSum = 255;
                            readState = XBeeReadState.ReadData;
                        }
                        else
                        {
                            addLogTextBeginInvoke("エラー:フレーム部のデータサイズが0です。\r\n");
                            readState = XBeeReadState.ReadHead;
                        }
                        break;
                    case XBeeReadState.ReadData:
                        // frameGetedCnt stays below frameSize, which was checked against
                        // frameDataArray.Length, so this write stays within the array.
                        frameDataArray[frameGetedCnt] = data;
                        frameCheckSum -= data;
                        frameGetedCnt++;
                        if (frameGetedCnt == frameSize)
                        {
                            readState = XBeeReadState.ReadCheckSum;
                        }
                        break;
                    case XBeeReadState.ReadCheckSum:
                        // The received checksum byte, already unescaped, must equal 0xFF minus the
                        // low byte of the payload sum.
                        if (data == frameCheckSum)
                        {
                            // A new array for each frame, because readedPacket queues delegates
                            // that read it later on the UI thread, while frameDataArray is being
                            // refilled.
                            Byte[] readData= new Byte[frameSize];
                            Array.Copy(frameDataArray, readData, frameSize);
                            readedPacket(readData);
                        }
                        else
                        {
                            addLogTextBeginInvoke("エラー:チェックサムが合いませんでした。\r\n");
                        }
                        // Returns to waiting for a delimiter whether or not the checksum matched.
                        readState = XBeeReadState.ReadHead;
                        break;
                    // A byte in the ReadHead state lands here, so bytes between frames are ignored
                    // until a 0x7E.
                    default:
                        break; //ヘッダ部なのに0x7Eでないか、
                        //意味が不明なデータならXbeeの仕様書に書いてない事が起こった。
                }
            }
        }

        /// <summary>
        /// Dispatches one verified payload by its first byte, the frame type, with the serialPort
        /// lock held. Length checks come before any indexing. Each branch either raises its event
        /// on the UI thread through BeginInvoke or logs the frame.
        /// </summary>
        private void readedPacket(Byte[] readData)
        {
            switch ((XBeeRXCmdID)readData[0])
            {
                case XBeeRXCmdID.RX16BitPacket: //16ビットアドレス受信
                    {
                        // The minimum is type, two address bytes, RSSI, options and one payload
                        // byte, so a 6-byte frame gives a 1-byte dataArray.
                        if (readData.Length >= (2 + 3 + 1))
                        {
                            // Decoding runs inside the delegate on the UI thread, which is also
                            // where lastRssi is written.
                            this.BeginInvoke(new MethodInvoker(delegate
                            {
                                if (_16BitDataPacketReceived != null)
                                {
                                    // The payload starts at index 5, so an 8-byte frame carries a
                                    // 3-byte payload.
                                    byte[] pickdData = new byte[readData.Length - 5];
                                    Array.Copy(readData, 5, pickdData, 0, pickdData.Length);
                                    RX16BitPacket packet = new RX16BitPacket();
                                    // Big-endian: address bytes 0x12 0x34 give 0x1234.
                                    packet.address = (UInt16)((readData[1] << 8) + readData[2]);
                                    packet.rssi = readData[3];
                                    // Bits 0x01 and 0x02 of the options byte map to the two
                                    // broadcast flags. Other bits are ignored.
                                    if ((readData[4] & 0x01) != 0)
                                    {
                                        packet.addressBroadcastFlag = true;
                                    }
                                    else
                                    {
                                        packet.addressBroadcastFlag = false;
                                    }
                                    if ((readData[4] & 0x02) != 0)
                                    {
                                        packet.panBroadcastFlag = true;
                                    }
                                    else
                                    {
                                        packet.panBroadcastFlag = false;
                                    }

                                    packet.dataArray = pickdData;
                                    _16BitDataPacketReceived(this, packet);
                                }
                                // Updated even when no handler is attached, so the RSSI display
                                // follows every received data frame.
                                lastRssi = readData[3];
                            }));
                        }
                        else
                        {
                            addLogTextBeginInvoke("パケット長が異常です。RawReadData:" + BitConverter.ToString(readData)+"\r\n");

                        }
                        break;
                    }

                case XBeeRXCmdID.RX64BitPacket: //64ビットアドレス受信
                    {
                        // Type, eight address bytes, RSSI, options and one payload byte. The
                        // payload begins at index 11.
                        if (readData.Length >= (1 + 8 + 2 + 1))
                        {
                            this.BeginInvoke(new MethodInvoker(delegate
                            {
                                if (_64BitDataPacketReceived != null)
                                {
                                    byte[] pickdData = new byte[readData.Length - 11];
                                    Array.Copy(readData, 11, pickdData, 0, pickdData.Length);
                                    RX64BitPacket packet = new RX64BitPacket();
                                    // Eight address bytes, most significant first.
                                    packet.address = ((UInt64)readData[1] << 56) + ((UInt64)readData[2] << 48) + ((UInt64)readData[3] << 40)
                                                   + ((UInt64)readData[4] << 32) + ((UInt64)readData[5] << 24) + ((UInt64)readData[6] << 16)
                                                   + ((UInt64)readData[7] << 8) + readData[8];
                                    packet.rssi = readData[9];
                                    // A flag that is not set keeps the struct default of false,
                                    // which matches the explicit else branches of the 16-bit case.
                                    if ((readData[10] & 0x01) != 0)
                                    {
                                        packet.addressBroadcastFlag = true;
                                    }
                                    if ((readData[10] & 0x02) != 0)
                                    {
                                        packet.panBroadcastFlag = true;
                                    }

                                    packet.dataArray = pickdData;
                                    _64BitDataPacketReceived(this, packet);
                                }
                                lastRssi = readData[9];
                            }));
                        }
                        else
                        {
                            addLogTextBeginInvoke("パケット長が異常です。RawReadData:" + BitConverter.ToString(readData)+"\r\n");
                        }
                        break;
                    }

                case XBeeRXCmdID.TXStatusPacket: //送信ステータスパケットを受をするとここにくる
                    {
                        // Type, frame ID and status. The status byte is cast unchecked, so values
                        // outside TXStatusPacketStatus pass through as plain numbers.
                        if (readData.Length >= 3)
                        {
                            // Built on the reader thread before queuing. The delegate only raises
                            // the event.
                            TransmitStatusPacket packet = new TransmitStatusPacket();
                            packet.frameID = readData[1];
                            packet.status = (TXStatusPacketStatus)readData[2];
                            if (TransmitStatusPacketReceived != null)
                            {
                                this.BeginInvoke(new MethodInvoker(delegate
                                {
                                    TransmitStatusPacketReceived(this, packet);
                                }));
                            }
                        }
                        
                        break;
                    }

                case XBeeRXCmdID.RemoteCommandResponsePacket:
                    {
                        // Remote command responses are only logged, with the raw bytes on a second
                        // line.
                        addLogTextBeginInvoke("警告:未実装であるパケットが受信されました。\r\n" + XBeeRXCmdID.RemoteCommandResponsePacket.ToString());
                        addLogTextBeginInvoke("RawReadData:" + BitConverter.ToString(readData)+"\r\n");
                        break;
                    }

                case XBeeRXCmdID.ModemStatusPacket: //ModemStatusPacketを受信をするとここにくる
                    {
                        // Type and status byte. The status is cast unchecked to ModemStatus.
                        if (readData.Length >= 2)
                        {
                            if (modemStatusPacketPacketReceived != null)
                            {
                                ModemStatusPacket packet = new ModemStatusPacket();
                                packet.status = (ModemStatus)readData[1];
                                this.BeginInvoke(new MethodInvoker(delegate
                                {
                                    modemStatusPacketPacketReceived(this, packet);
                                }));
                            }
                        }
                        break;
                    }

                case XBeeRXCmdID.ATCommandResponsePacket: //ATコマンド受信
                    {
                        // Type, frame ID, two command bytes and status. Anything after index 4 is
                        // the parameter.
                        if (readData.Length >= 1 + 1 + 2 + 1)
                        {
                            if (ATCommandPacketReceived != null)
                            {
                                this.BeginInvoke(new MethodInvoker(delegate
                                {
                                    ATCommandResponsePacket packet = new ATCommandResponsePacket();
                                    packet.parameterArray = new byte[readData.Length - 5];
                                    Array.Copy(readData, 5, packet.parameterArray, 0, packet.parameterArray.Length);
                                    // The two command bytes are joined big-endian into the
                                    // XBeeATCmd value, the reverse of how CreateATCommandData
                                    // splits it.
                                    packet.cmd = (XBeeATCmd)(UInt16)((readData[2] << 8) + readData[3]);
                                    packet.frameID = readData[1];
                                    packet.status = (ATCommandResponsePacketStatus)readData[4];
                                    
                                    // Parameters of 1 to 4 bytes are packed big-endian into
                                    // parameter, so 0x01 0x02 gives 0x0102. Longer parameters
                                    // leave it at 0 and appear only in parameterArray.
                                    switch (readData.Length - 5)
                                    {
                                        case 0:
                                            packet.parameter = 0;
                                            break;
                                        case 1:
                                            packet.parameter = readData[5];
                                            break;
                                        case 2:
                                            packet.parameter = ((UInt32)readData[5] << 8) + readData[6];
                                            break;
                                        case 3:
                                            packet.parameter = ((UInt32)readData[5] << 16) + ((UInt32)readData[6] << 8) + readData[7];
                                            break;
                                        case 4:
                                            packet.parameter = ((UInt32)readData[5] << 24) + ((UInt32)readData[6] << 16) + ((UInt32)readData[7] << 8) + readData[8];
                                            break;
                                        default:
                                            packet.parameter = 0;
                                            break;
                                    }
                                    ATCommandPacketReceived(this, packet);
                                }));
                            }
                        }
                        break;
                    }

                default:
                    {
                        // Unrecognised frame types are logged as a hex dump and otherwise dropped.
                        addLogTextBeginInvoke("定義されていないパケットが受信されました。\r\n");
                        addLogTextBeginInvoke("RawReadData:" + BitConverter.ToString(readData)+"\r\n");
                        break;
                    }
            }
        }

        //ATコマンドパケットを送ると、ATコマンド応答パケットが帰ってくる

        public enum TXStatusPacketStatus : byte
        {
            Success     =0x00, //成功した
            NoACKReceived     =0x01, //ACKコマンドを受け取れなかった
            CCAfailure     =0x02, 
            Purged     =0x03 
        }

        public enum ATCommandResponsePacketStatus : byte
        {
            OK = 0x00,
            ERROR=0x01,
            InvalidCommand     = 0x02,
            InvalidParameter =0x03
        }

        public enum ModemStatus : byte
        {
            HardwareReset = 0x00,
            WatchdogTimerReset = 0x01,
            Associated=0x02,
            Disassociated = 0x03,
            SynchronizationLost = 0x04,
            CoordinatorRealignment=0x05,
            CoordinatorStarted=0x06
        }

        /// <summary>
        /// serialPort and timer1 were created with components as their container in
        /// InitializeComponent, so disposing it also disposes both, which closes the port and stops
        /// the timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Opens serialPort with the port name and baud rate from the combo boxes, under the lock
        /// shared with the readers and senders. An unparsable baud rate is logged, but the open
        /// still goes ahead with whatever BaudRate the port already had. Any failure while setting
        /// the name or opening is logged instead of thrown.
        /// </summary>
        private void Connection_button_Click(object sender, EventArgs e)
        {
            lock (serialPort)
            {
                if (serialPort.IsOpen == false)
                {
                    log_text_box.AppendText(COMPortsComboBox.Text + "に接続中です。\r\n");

                    try
                    {
                        serialPort.PortName = COMPortsComboBox.Text;
                        try
                        {
                            // The designer's default text, 57600, parses to 57600 baud.
                            serialPort.BaudRate = int.Parse(FlowRateComboBox.Text);
                        }
                        catch
                        {
                            log_text_box.AppendText("通信速度が異常です。\r\n");
                        }

                        serialPort.Open();

                        log_text_box.AppendText("接続しました。\r\n");

                        if (Connected != null)
                        {
                            // Handlers run while the serialPort lock is held. A handler that calls
                            // a send method re-enters the lock on the same thread, which Monitor
                            // allows.
                            Connected(serialPort, null);
                        }
                    }
                    catch
                    {
                        log_text_box.AppendText("接続中にエラーが発生しました。\r\n");
                    }
                }
                else
                {
                    addLogText("すでに接続しています。\n");
                }
            }
        }

        /// <summary>
        /// Closes the port and logs its name. Disconnected is raised only if Close did not throw.
        /// </summary>
        private void disconnection_button_Click(object sender, EventArgs e)
        {
            lock (serialPort)
            {
                if (serialPort.IsOpen)
                {
                    try
                    {
                        serialPort.Close();
                        log_text_box.AppendText(serialPort.PortName + "を切断しました。\r\n");

                        if (Disconnected != null)
                        {
                            Disconnected(serialPort, null);
                        }
                    }
                    catch
                    {
                        log_text_box.AppendText(serialPort.PortName + "の切断中にエラーが発生しました。\r\n");
                    }
                }
                else
                {
                    log_text_box.AppendText("すでに切断しています。\n");
                }
            }
        }

        /// <summary>
        /// Counterpart of the disconnect button for code: the same close and Disconnected event,
        /// but with no log lines, and any exception is swallowed. It does nothing if the port is
        /// already closed.
        /// </summary>
        public void disconnectSerialPort()
        {
            lock (serialPort)
            {
                if (serialPort.IsOpen)
                {
                    try
                    {
                        serialPort.Close();

                        if (Disconnected != null)
                        {
                            Disconnected(serialPort, null);
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// For use off the UI thread: the append is queued with BeginInvoke and the call returns at
        /// once. Exceptions from BeginInvoke, such as when the control has no window handle yet,
        /// are swallowed and the message is lost.
        /// </summary>
        private void addLogTextBeginInvoke(String text)
        {
            try
            {
                this.BeginInvoke(new MethodInvoker(delegate { log_text_box.AppendText(text); }));
            }
            catch { }
        }

        /// <summary>
        /// Appends directly, so it must be called on the UI thread, as timer1_Tick does.
        /// </summary>
        public void addLogText(String text)
        {
            log_text_box.AppendText(text);
        }



        #region 見苦しいネスト

        private void UnloadControl(Object sender, EventArgs e)
        {

        }

        private void clear_log_button_Click(object sender, EventArgs e)
        {
            log_text_box.Text = "";
        }
        private void log_save_button_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Returns the next frame ID in the range 1 to 255 and never returns 0. After 255 the byte
        /// wraps to 0 and is bumped to 1, giving the sequence 254, 255, 1, 2.
        /// </summary>
        private Byte getTxFrameID()
        {
            frameID++;
            if (frameID == 0)
            {
                frameID = 1;
            }
            return frameID;
        }

        /// <summary>
        /// 指定したATコマンドデータを作成します。パラメータは省略します。
        /// </summary>
        /// <param name="atCmd1">ATコマンドを構成するアスキーコードの1文字目</param>
        /// <param name="atCmd2">ATコマンドを構成するアスキーコードの2文字目</param>
        /// <returns>sendAtCommand()に送り込むためのデータ</returns>
        public Byte[] CreateATCommandData(Char atCmd1, Char atCmd2)
        {
            // Each char is cast to Byte, which keeps only its low 8 bits.
            return new byte[] { (Byte)atCmd1, (Byte)atCmd2 };
        }

        /// <summary>
        /// 指定したATコマンドデータを作成します。パラメータはUSASCIIバイナリです。
        /// </summary>
        /// <param name="atCmd1">ATコマンドを構成するアスキーコードの1文字目</param>
        /// <param name="atCmd2">ATコマンドを構成するアスキーコードの2文字目</param>
        /// <param name="parameter">ATコマンドのパラメータで送信したいバイナリデータ</param>
        /// <returns>sendAtCommand()に送り込むためのデータ</returns>
        public Byte[] CreateATCommandData(Char atCmd1, Char atCmd2, Byte[] parameter)
        {
            // Two command bytes, followed by the parameter bytes copied unchanged.
            Byte[] atCmdData = new Byte[parameter.Length + 2];
            atCmdData[0] = (Byte)atCmd1;
            atCmdData[1] = (Byte)atCmd2;
            for (int i = 0; i < parameter.Length; i++)
            {
                atCmdData[i + 2] = parameter[i];
            }
            return atCmdData;
        }

        public Byte[] CreateATCommandData(XBeeATCmd atCmd)
        {
            // The enum value is taken as a 16-bit number and split big-endian, high byte first.
            // readedPacket joins a response's command bytes the same way.
            return new Byte[] { (Byte)((UInt16)atCmd >> 8), (Byte)(UInt16)atCmd };
        }

        public Byte[] CreateATCommandData(XBeeATCmdReadOnly atCmd)
        {
            return new Byte[] { (Byte)((UInt16)atCmd >> 8), (Byte)(UInt16)atCmd };
        }

        public Byte[] CreateATCommandData(XBeeATCmd1byte atCmd)
        {
            return new Byte[] { (Byte)((UInt16)atCmd >> 8), (Byte)(UInt16)atCmd };
        }

        public Byte[] CreateATCommandData(XBeeATCmd2byte atCmd)
        {
            return new Byte[] { (Byte)((UInt16)atCmd >> 8), (Byte)(UInt16)atCmd };
        }
        public Byte[] CreateATCommandData(XBeeATCmd4byte atCmd)
        {
            return new Byte[] { (Byte)((UInt16)atCmd >> 8), (Byte)(UInt16)atCmd };
        }

        /// <summary>
        /// The single parameter byte follows the two command bytes.
        /// </summary>
        public Byte[] CreateATCommandData(XBeeATCmd atCmd, Byte parameter)
        {
            return new Byte[] { (Byte)((UInt16)atCmd >> 8), (Byte)(UInt16)atCmd, parameter };
        }
        public Byte[] CreateATCommandData(XBeeATCmd atCmd, UInt16 parameter)
        {
            // A parameter of 0x1234 yields the two command bytes, then 0x12 and 0x34.
            return new Byte[] { (Byte)((UInt16)atCmd >> 8), (Byte)(UInt16)atCmd, (Byte)(parameter >> 8), (Byte)parameter };
        }
        public Byte[] CreateATCommandData(XBeeATCmd atCmd, UInt32 parameter)
        {
            // Four parameter bytes, most significant first: 0x01020304 gives 0x01, 0x02, 0x03,
            // 0x04.
            return new Byte[] { (Byte)((UInt16)atCmd >> 8), (Byte)(UInt16)atCmd
                                , (Byte)(parameter >> 24),(Byte)(parameter >> 16),(Byte)(parameter >> 8),(Byte)parameter };
        }
        public Byte[] CreateATCommandData(XBeeATCmd atCmd, Byte[] parameter)
        {
            Byte[] atCmdData = new Byte[parameter.Length + 2];
            atCmdData[0] = (Byte)((UInt16)atCmd >> 8);
            atCmdData[1] = (Byte)(UInt16)atCmd;
            for (int i = 0; i < parameter.Length; i++)
            {
                atCmdData[i + 2] = parameter[i];
            }
            return atCmdData;
        }
        public Byte[] CreateATCommandData(XBeeATCmd1byte atCmd, Byte parameter)
        {
            return new Byte[] { (Byte)((UInt16)atCmd >> 8), (Byte)(UInt16)atCmd, parameter };
        }
        public Byte[] CreateATCommandData(XBeeATCmd2byte atCmd, UInt16 parameter)
        {
            return new Byte[] { (Byte)((UInt16)atCmd >> 8), (Byte)(UInt16)atCmd, (Byte)(parameter >> 8), (Byte)parameter };
        }
        public Byte[] CreateATCommandData(XBeeATCmd4byte atCmd, UInt32 parameter)
        {
            return new Byte[] { (Byte)((UInt16)atCmd >> 8), (Byte)(UInt16)atCmd
                                , (Byte)(parameter >> 24),(Byte)(parameter >> 16),(Byte)(parameter >> 8),(Byte)parameter };
        }

    }
    #endregion
    #region XBee低レベル通信API
    partial class XbeeSerialPortControlPanel : UserControl
    {
        /// <summary>
        /// Contents of a modem status frame: the single status byte.
        /// </summary>
        public struct ModemStatusPacket
        {
            public ModemStatus status;
        }

        /// <summary>
        /// Decoded AT command response. parameter holds a numeric form only for parameters of up to
        /// four bytes, while parameterArray always holds the raw bytes.
        /// </summary>
        public struct ATCommandResponsePacket
        {
            public byte frameID;
            public XBeeATCmd cmd;
            public ATCommandResponsePacketStatus status;
            public UInt32 parameter;
            public Byte[] parameterArray;
        }

        public delegate void ModemStatusPacketEventHandler(object sender, ModemStatusPacket packet);
        public delegate void ATCommandResponsePacketEventHandler(object sender, ATCommandResponsePacket packet);

        /// <summary>
        /// Options byte of a 16-bit transmit frame. The value is cast to a byte and written at
        /// index 7 unchanged.
        /// </summary>
        public enum  XBeeTX16BitRequestPacketOptions:byte{
            None = 0x00,
            DisableACK = 0x01,
            SendPacketWithBroadcastPANID = 0x04,
        }

        public enum  XBeeTX64BitRequestPacketOptions:byte{
            None = 0x00,
            DisableACK = 0x01,
            SendPacketWithBroadcastPANID = 0x04,
        }



        /// <summary>
        /// Sends with no options. See the three-argument overload.
        /// </summary>
        public byte send16BitAddressTxPacket(UInt16 address,byte[] data )
        {
            return send16BitAddressTxPacket(address, data, XBeeTX16BitRequestPacketOptions.None);
        }

        /// <summary>
        /// Builds a 16-bit-address transmit frame, escapes it and writes it, returning the frame ID
        /// for matching against TransmitStatusPacketReceived. A payload over 100 bytes throws
        /// ArgumentOutOfRangeException, and the frame ID is taken before that check.
        /// </summary>
        public byte send16BitAddressTxPacket(UInt16 address, byte[] data, XBeeTX16BitRequestPacketOptions option)
        {
            System.Collections.ArrayList txPacket = new System.Collections.ArrayList();

            byte checkSum = 0xFF;
            // Type, frame ID, two address bytes and option byte, plus the payload. A 3-byte
            // payload gives 8, sent as 0x00 0x08.
            UInt16 FrameSize = (UInt16)(1 + 1 + 2 + 1 + data.Length);
            byte frameID = getTxFrameID();

            if (data.Length > 100)
            {
                throw new System.ArgumentOutOfRangeException();
            }

            //0 ヘッダ
            txPacket.Add((byte)0x7E);

            //1-2フレームサイズ
            txPacket.Add((byte)(FrameSize >> 8));
            txPacket.Add((byte)(FrameSize & 0xFF));

            //3 フレームデータ種類
            txPacket.Add((byte)XBeeTXCmdID.TX16BitRequestPacket);

            //4 フレームID
            txPacket.Add(frameID);

            //5-6 相手先アドレス
            txPacket.Add((byte)(address >> 8));
            txPacket.Add((byte)(address & 0xFF));

            //7 送信オプション
            txPacket.Add((byte)(option));

            //8- 送信データ
            for (int i = 0; i < data.Length; i++)
            {
                txPacket.Add(data[i]);
            }

            //チェックサムを追加
            for (int i = 0; i < (data.Length + 5); i++)
            {
                // Sums FrameSize bytes starting at index 3, after the delimiter and length. The
                // checksum covers raw values, before any escaping.
                checkSum -= (byte)txPacket[3 + i];
            }
            txPacket.Add(checkSum);

            // Escaping inserts bytes after length and checksum are fixed, so both describe the
            // unescaped frame.
            SendXBeeWithEscape(txPacket);

            return frameID;
        }


        /// <summary>
        /// Xbeeにデータを送ります。
        /// </summary>
        /// <param name="address"></param>
        /// <param name="data"></param>
        /// <returns>フレームID。ステータスパケットの送信はこれに依存する</returns>
        public byte send64BitAddressTxPacket(UInt64 address, byte[] data)
        {
            return send64BitAddressTxPacket(address, data, XBeeTX64BitRequestPacketOptions.None);
        }

        /// <summary>
        /// Same layout as the 16-bit sender but with eight address bytes, so the frame data is 11
        /// bytes plus the payload, which starts at index 14.
        /// </summary>
        public byte send64BitAddressTxPacket(UInt64 address, byte[] data, XBeeTX64BitRequestPacketOptions option)
        {
            System.Collections.ArrayList txPacket = new System.Collections.ArrayList();

            byte checkSum = 0xFF;
            UInt16 FrameSize = (UInt16)(1 + 1 + 8 + 1 + data.Length);
            byte frameID = getTxFrameID();

            if (data.Length > 100)
            {
                throw new System.ArgumentOutOfRangeException();
            }

            //0 ヘッダ
            txPacket.Add((byte)0x7E);

            //1-2フレームサイズ
            txPacket.Add((byte)(FrameSize >> 8));
            txPacket.Add((byte)(FrameSize & 0xFF));

            //3 フレームデータ種類
            txPacket.Add((byte)XBeeTXCmdID.TX64BitRequestPacket);

            //4 フレームID
            txPacket.Add(frameID);

            //5-12 相手先アドレス
            txPacket.Add((byte)(address >> 56));
            txPacket.Add((byte)(address >> 48));
            txPacket.Add((byte)(address >> 40));
            txPacket.Add((byte)(address >> 32));
            txPacket.Add((byte)(address >> 24));
            txPacket.Add((byte)(address >> 16));
            txPacket.Add((byte)(address >> 8));
            txPacket.Add((byte)(address & 0xFF));

            //13 送信オプション
            txPacket.Add((byte)(option));

            //14- 送信データ
            for (int i = 0; i < data.Length; i++)
            {
                txPacket.Add(data[i]);
            }

            //チェックサムを追加
            for (int i = 0; i < (data.Length + 11); i++)
            {
                // data.Length + 11 equals FrameSize, so every frame-data byte enters the sum.
                checkSum -= (byte)txPacket[3 + i];
            }
            txPacket.Add(checkSum);

            SendXBeeWithEscape(txPacket);

            return frameID;
        }




        /// <summary>
        /// Bit masks for the receive options byte. readedPacket tests the same 0x01 and 0x02 bits.
        /// </summary>
        public enum RX64BitRequestPacketOptions:byte{
            AddressBroadcast=0x01,
            PanBroadcast = 0x02,
        }

        public enum RX16BitRequestPacketOptions:byte{
            AddressBroadcast = 0x01,
            PanBroadcast = 0x02,
        }

        /// <summary>
        /// dataArray is the payload that follows the headers. rssi is the raw byte, which
        /// timer1_Tick shows negated.
        /// </summary>
        public struct RX64BitPacket
        {
            public UInt64 address;
            public byte rssi;
            public Byte[] dataArray;
            public bool addressBroadcastFlag;
            public bool panBroadcastFlag;
        }

        public struct RX16BitPacket
        {
            public UInt16 address;
            public byte rssi;
            public Byte[] dataArray;
            public bool addressBroadcastFlag;
            public bool panBroadcastFlag;
        }

        public delegate void _64BitAddressRxPacketEventHandler(object sender, RX64BitPacket packet);
        public delegate void _16BitAddressRxPacketEventHandler(object sender, RX16BitPacket packet);

        public struct TransmitStatusPacket
        {
            /// <summary>
            /// Echoes the value returned by the send method whose frame this status reports on.
            /// </summary>
            public byte frameID; //いらないかもしれない
            public TXStatusPacketStatus status; //送信ステータス
        }

        public delegate void TransmitStatusPacketEventHandler(object sender, TransmitStatusPacket packet);


        /// <summary>
        /// ATコマンドパケットを送ります。(CreateATCommandData)で作成したものを使うといいです。
        /// </summary>
        /// <param name="data"></param>
        /// <returns>フレームID。ATコマンドレスポンスパケットの受信で不明であるため送り側で使うことはたぶんない。</returns>
        public byte sendAtCommand(Byte[] data)
        {
            // Wraps the bytes from CreateATCommandData, the two command bytes and then any
            // parameter, in an AT command frame. A bare two-byte command gives a FrameSize of 4.
            // More than 100 data bytes throws ArgumentOutOfRangeException.
            System.Collections.ArrayList atCommandPacket = new System.Collections.ArrayList();

            Byte checkSum = 0xFF;
            UInt16 FrameSize = (UInt16)(2 + data.Length);
            Byte frameID = getTxFrameID();

            if (data.Length > 0x64)
            {
                throw new System.ArgumentOutOfRangeException();
            }

            //0 ヘッダ
            atCommandPacket.Add((Byte)0x7E);

            //1-2フレームサイズ
            atCommandPacket.Add((Byte)(FrameSize >> 8));
            atCommandPacket.Add((Byte)(FrameSize & 0xFF));

            //3 フレームデータ種類
            atCommandPacket.Add((Byte)XBeeTXCmdID.ATCommand);

            //4 フレームID
            atCommandPacket.Add(frameID);

            //5- 送信データ
            for (int i = 0; i < data.Length; i++)
            {
                atCommandPacket.Add(data[i]);
            }

            //チェックサムを追加
            for (int i = 0; i < (data.Length + 2); i++)
            {
                // Covers FrameSize bytes, starting at the type byte.
                checkSum -= (Byte)atCommandPacket[3 + i];
            }
            atCommandPacket.Add(checkSum);

            SendXBeeWithEscape(atCommandPacket);

            return frameID;
        }

        /// <summary>
        /// Escapes the frame in place, then writes it in one call. Starting at index 1 leaves the
        /// leading 0x7E raw. Every later 0x7E, 0x7D, 0x11 or 0x13, including length and checksum
        /// bytes, becomes 0x7D followed by that byte XOR 0x20. Index 1 is read before the count is
        /// checked, so the list must hold at least two bytes, which each sender here ensures.
        /// </summary>
        private void SendXBeeWithEscape(System.Collections.ArrayList sendDataList)
        {
            int i;

            i = 1;
            do
            {
                if (((byte)sendDataList[i] == 0x7E)
                    || ((byte)sendDataList[i] == 0x7D)
                    || ((byte)sendDataList[i] == 0x11)
                    || ((byte)sendDataList[i] == 0x13))
                {
                    // After the insert, the original byte sits at i + 1. It is XORed there and
                    // both bytes are skipped, so 0x13 becomes 0x7D 0x33.
                    sendDataList.Insert(i, (Byte)0x7D);
                    sendDataList[i + 1] = (Byte)((byte)sendDataList[i + 1] ^ 0x20);
                    i = i + 2;
                }
                else
                {
                    i++;
                }
                // Count is read again on each pass, because inserts lengthen the list.
                if (i >= sendDataList.Count)
                {
                    break;
                }
            } while (true);

            byte[] sendData = (byte[])sendDataList.ToArray(typeof(byte));

            // The same lock as the readers, connect and disconnect, so the write cannot overlap
            // them.
            lock (serialPort)
            {
                if (serialPort.IsOpen == false)
                {
                    // The frame is dropped with only this log line. No exception reaches the
                    // caller, which still gets its frame ID back.
                    addLogText("エラー:接続していません。\n");
                    return;
                }
                // WriteTimeout is 100 ms from the designer, so a write that blocks longer throws
                // TimeoutException to the caller of the send method.
                serialPort.Write(sendData, 0, sendData.Length);
            }
        }
    }
    #endregion
}
