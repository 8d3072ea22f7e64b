namespace XBeeLib
{
    partial class XbeeSerialPortControlPanel
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.clearLogButton = new System.Windows.Forms.Button();
            this.log_text_box = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.COMPortsComboBox = new System.Windows.Forms.ComboBox();
            this.FlowRateComboBox = new System.Windows.Forms.ComboBox();
            this.disconnection_button = new System.Windows.Forms.Button();
            this.Connection_button = new System.Windows.Forms.Button();
            this.serialPort = new System.IO.Ports.SerialPort(this.components);
            this.rssiTextBox = new System.Windows.Forms.TextBox();
            this.rssiLabel = new System.Windows.Forms.Label();
            this.rssiProgressBar = new System.Windows.Forms.ProgressBar();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // clearLogButton
            // 
            this.clearLogButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.clearLogButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.clearLogButton.Location = new System.Drawing.Point(84, 350);
            this.clearLogButton.Name = "clearLogButton";
            this.clearLogButton.Size = new System.Drawing.Size(75, 23);
            this.clearLogButton.TabIndex = 39;
            this.clearLogButton.Text = "ログクリア";
            this.clearLogButton.UseVisualStyleBackColor = true;
            this.clearLogButton.Click += new System.EventHandler(this.clear_log_button_Click);
            // 
            // log_text_box
            // 
            this.log_text_box.AcceptsReturn = true;
            this.log_text_box.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.log_text_box.HideSelection = false;
            this.log_text_box.Location = new System.Drawing.Point(3, 109);
            this.log_text_box.Multiline = true;
            this.log_text_box.Name = "log_text_box";
            this.log_text_box.ReadOnly = true;
            this.log_text_box.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.log_text_box.Size = new System.Drawing.Size(156, 235);
            this.log_text_box.TabIndex = 38;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 6);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 12);
            this.label2.TabIndex = 37;
            this.label2.Text = "接続先";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(3, 34);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(53, 12);
            this.label11.TabIndex = 42;
            this.label11.Text = "通信速度";
            // 
            // COMPortsComboBox
            // 
            this.COMPortsComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.COMPortsComboBox.FormattingEnabled = true;
            this.COMPortsComboBox.Location = new System.Drawing.Point(60, 3);
            this.COMPortsComboBox.Name = "COMPortsComboBox";
            this.COMPortsComboBox.Size = new System.Drawing.Size(99, 20);
            this.COMPortsComboBox.TabIndex = 35;
            // 
            // FlowRateComboBox
            // 
            this.FlowRateComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.FlowRateComboBox.FormattingEnabled = true;
            this.FlowRateComboBox.Items.AddRange(new object[] {
            "110",
            "150",
            "300",
            "600",
            "1200",
            "2400",
            "4800",
            "9600",
            "14400",
            "19200",
            "38400",
            "57600",
            "115200"});
            this.FlowRateComboBox.Location = new System.Drawing.Point(60, 29);
            this.FlowRateComboBox.Name = "FlowRateComboBox";
            this.FlowRateComboBox.Size = new System.Drawing.Size(99, 20);
            this.FlowRateComboBox.TabIndex = 41;
            this.FlowRateComboBox.Text = "57600";
            // 
            // disconnection_button
            // 
            this.disconnection_button.Location = new System.Drawing.Point(84, 55);
            this.disconnection_button.Name = "disconnection_button";
            this.disconnection_button.Size = new System.Drawing.Size(75, 23);
            this.disconnection_button.TabIndex = 36;
            this.disconnection_button.Text = "切断";
            this.disconnection_button.UseVisualStyleBackColor = true;
            this.disconnection_button.Click += new System.EventHandler(this.disconnection_button_Click);
            // 
            // Connection_button
            // 
            this.Connection_button.Location = new System.Drawing.Point(3, 55);
            this.Connection_button.Name = "Connection_button";
            this.Connection_button.Size = new System.Drawing.Size(75, 23);
            this.Connection_button.TabIndex = 34;
            this.Connection_button.Text = "接続";
            this.Connection_button.UseVisualStyleBackColor = true;
            this.Connection_button.Click += new System.EventHandler(this.Connection_button_Click);
            // 
            // serialPort
            // 
            this.serialPort.WriteTimeout = 100;
            this.serialPort.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(this.serialPort_DataReceived);
            // 
            // rssiTextBox
            // 
            this.rssiTextBox.Location = new System.Drawing.Point(41, 84);
            this.rssiTextBox.Name = "rssiTextBox";
            this.rssiTextBox.ReadOnly = true;
            this.rssiTextBox.Size = new System.Drawing.Size(37, 19);
            this.rssiTextBox.TabIndex = 43;
            // 
            // rssiLabel
            // 
            this.rssiLabel.AutoSize = true;
            this.rssiLabel.Location = new System.Drawing.Point(3, 87);
            this.rssiLabel.Name = "rssiLabel";
            this.rssiLabel.Size = new System.Drawing.Size(32, 12);
            this.rssiLabel.TabIndex = 44;
            this.rssiLabel.Text = "RSSI:";
            // 
            // rssiProgressBar
            // 
            this.rssiProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rssiProgressBar.Location = new System.Drawing.Point(84, 84);
            this.rssiProgressBar.Maximum = 92;
            this.rssiProgressBar.Name = "rssiProgressBar";
            this.rssiProgressBar.Size = new System.Drawing.Size(75, 19);
            this.rssiProgressBar.TabIndex = 45;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 50;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // XbeeSerialPortControlPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.rssiProgressBar);
            this.Controls.Add(this.rssiLabel);
            this.Controls.Add(this.rssiTextBox);
            this.Controls.Add(this.clearLogButton);
            this.Controls.Add(this.log_text_box);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.COMPortsComboBox);
            this.Controls.Add(this.FlowRateComboBox);
            this.Controls.Add(this.disconnection_button);
            this.Controls.Add(this.Connection_button);
            this.Name = "XbeeSerialPortControlPanel";
            this.Size = new System.Drawing.Size(164, 376);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button clearLogButton;
        private System.Windows.Forms.TextBox log_text_box;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.ComboBox COMPortsComboBox;
        private System.Windows.Forms.ComboBox FlowRateComboBox;
        private System.Windows.Forms.Button disconnection_button;
        private System.Windows.Forms.Button Connection_button;
        private System.Windows.Forms.TextBox rssiTextBox;
        private System.Windows.Forms.Label rssiLabel;
        private System.Windows.Forms.ProgressBar rssiProgressBar;
        private System.Windows.Forms.Timer timer1;
        public System.IO.Ports.SerialPort serialPort;
    }
}
