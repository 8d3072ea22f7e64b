// XBeeモジュールのスタンドイン(デバイスの代わり)です。本物の無線モジュールではありません。
// socatのptyペアの片側を開き、APIモード2(エスケープあり)のモジュールとして答えます。
// ATコマンドは値を覚えて応答し、FRの後はモデムステータスを送ります。TXリクエストには送信ステータスを返し、
// 宛先のノードがエコーしたように同じペイロードを受信パケットとして返します。
// 使い方: mono XBeeModule.exe ptyのパス
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

class XBeeModule
{
    static FileStream port;
    static Dictionary<string, byte[]> settings = new Dictionary<string, byte[]>
    {
        { "MY", new byte[] { 0x00, 0x01 } },
        { "SH", new byte[] { 0x00, 0x13, 0xA2, 0x00 } },
        { "SL", new byte[] { 0x40, 0xA1, 0xB2, 0xC3 } },
    };

    static void Main(string[] args)
    {
        port = new FileStream(args[0], FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
        Console.WriteLine("XBeeモジュールのスタンドインが " + args[0] + " で待っています。");
        List<byte> frame = null; //長さ2バイト、フレームデータ、チェックサム
        bool escape = false;
        byte[] buffer = new byte[4096];
        int n;
        while ((n = port.Read(buffer, 0, buffer.Length)) > 0)
        {
            foreach (byte read in buffer.Take(n))
            {
                byte b = read;
                if (b == 0x7E)
                {
                    frame = new List<byte>();
                    escape = false;
                }
                else if (frame == null)
                {
                    //ヘッダ前のバイトは捨てます
                }
                else if (b == 0x7D)
                {
                    escape = true;
                }
                else
                {
                    if (escape)
                    {
                        b ^= 0x20;
                        escape = false;
                    }
                    frame.Add(b);
                    if (frame.Count >= 2 && frame.Count == ((frame[0] << 8) | frame[1]) + 3)
                    {
                        byte[] data = frame.Skip(2).Take(frame.Count - 3).ToArray();
                        if ((byte)(data.Sum(x => x) + b) == 0xFF) Handle(data);
                        frame = null;
                    }
                }
            }
        }
    }

    static void Handle(byte[] d)
    {
        switch (d[0])
        {
            case 0x08: //ATコマンド: API ID, フレームID, コマンド2文字, パラメータ
                {
                    string cmd = "" + (char)d[2] + (char)d[3];
                    byte[] parameter = d.Skip(4).ToArray();
                    byte[] value = new byte[0];
                    // Any parameter is stored without checks, and every command gets status 0
                    // (OK), including unknown ones, which get an empty value. A real XBee module
                    // answers a bad command or parameter with an error status.
                    if (parameter.Length > 0) settings[cmd] = parameter;
                    else if (settings.ContainsKey(cmd)) value = settings[cmd];
                    Send(new byte[] { 0x88, d[1], d[2], d[3], 0x00 }.Concat(value).ToArray());
                    if (cmd == "FR") Send(0x8A, 0x01); //ソフトウェアリセット後のウォッチドッグタイマリセット
                    break;
                }
            case 0x01: //16ビットTX: API ID, フレームID, アドレス2バイト, オプション, データ
            case 0x00: //64ビットTX: API ID, フレームID, アドレス8バイト, オプション, データ
                {
                    int addressSize = d[0] == 0x01 ? 2 : 8;
                    // The transmit status is always 0 (success); a real module reports failures
                    // such as a missing acknowledgement.
                    Send(0x89, d[1], 0x00);
                    // 宛先からのエコーとして0x81/0x80で返します。RSSIは40、オプションなし。
                    Send(new byte[] { (byte)(d[0] + 0x80) }.Concat(d.Skip(2).Take(addressSize))
                        .Concat(new byte[] { 0x28, 0x00 }).Concat(d.Skip(3 + addressSize)).ToArray());
                    break;
                }
        }
    }

    static void Send(params byte[] data)
    {
        byte checkSum = 0xFF;
        foreach (byte x in data) checkSum -= x;
        List<byte> raw = new List<byte> { 0x7E };
        foreach (byte x in new byte[] { (byte)(data.Length >> 8), (byte)data.Length }.Concat(data).Concat(new byte[] { checkSum }))
        {
            if (x == 0x7E || x == 0x7D || x == 0x11 || x == 0x13)
            {
                raw.Add(0x7D);
                raw.Add((byte)(x ^ 0x20));
            }
            else
            {
                raw.Add(x);
            }
        }
        port.Write(raw.ToArray(), 0, raw.Count);
        port.Flush();
    }
}
