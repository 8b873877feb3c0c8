// Stand-in for the dynamometer (PIT controller, PC software, bed controller and comms box): a console program
// that plays the dyno's side of the Command Module's link on this machine's loopback only.
// - Bluetooth: listens on BLUETOOTH_SPP_ENDPOINT (default 127.0.0.1:5150), where the Bluetooth stand-ins connect;
//   packets framed as 0xa0, length, bytes with each 0xa0 followed by 0x00, CRC low byte first.
// - WiFi: answers the dyno server discovery on UDP 127.0.0.1 ports 52123, 59748 and 63123 with its TCP port
//   (127.0.0.1:5151), accepts the producer registration and exchanges NetPackets (length, command 8, version 0, payload).
// It prints every packet it receives, decoded, sends the PIT controller's and the PC's status (and, once given, the
// bed controller's position) every 250 ms, and sends what a dyno sends when its operator types a command (type "help").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Dyno
{
    class Program
    {
        const int WifiServerPort = 5151;
        static readonly int[] DiscoveryPorts = { 52123, 59748, 63123 };

        static readonly object sendLock = new object();
        static Stream bluetooth;
        static Socket wifi;

        // What the dyno reports every 250 ms
        static ushort masterSpeed, slaveSpeed;
        static bool brakeActive, pitSending = true;
        static byte shootout = 0x10;
        static ushort? bedCurrent;      // the bed controller's position, once given

        static void Main(string[] args)
        {
            string endpoint = Environment.GetEnvironmentVariable("BLUETOOTH_SPP_ENDPOINT") ?? "127.0.0.1:5150";
            int colon = endpoint.LastIndexOf(':');
            TcpListener bluetoothListener = new TcpListener(IPAddress.Parse(endpoint.Substring(0, colon)), int.Parse(endpoint.Substring(colon + 1)));
            bluetoothListener.Start();
            TcpListener wifiListener = new TcpListener(IPAddress.Loopback, WifiServerPort);
            wifiListener.Start();
            Console.WriteLine("dyno: Bluetooth on " + endpoint + ", dyno server on 127.0.0.1:" + WifiServerPort + "; type help");

            Start(delegate { AcceptBluetooth(bluetoothListener); });
            Start(delegate { AcceptWifi(wifiListener); });
            foreach (int port in DiscoveryPorts)
            {
                UdpClient discovery = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
                Start(delegate { AnswerDiscovery(discovery); });
            }
            Start(SendStatus);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    Command(line.Trim().ToLowerInvariant().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                }
                catch (Exception e)
                {
                    Console.WriteLine("dyno: " + e.Message + "; type help");
                }
            }
            Thread.Sleep(Timeout.Infinite);
        }

        static void Start(ThreadStart work)
        {
            Thread thread = new Thread(work);
            thread.IsBackground = true;
            thread.Start();
        }

        #region Links
        static void AcceptBluetooth(TcpListener listener)
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Console.WriteLine("dyno: Bluetooth connected from " + client.Client.RemoteEndPoint);
                Stream stream = client.GetStream();
                lock (sendLock) bluetooth = stream;
                Start(delegate { ReadBluetooth(stream); });
            }
        }

        // Unframes the byte stream as the Command Module's PacketTester does and checks each CRC.
        static void ReadBluetooth(Stream stream)
        {
            List<byte> frame = new List<byte>();
            try
            {
                int value;
                while ((value = stream.ReadByte()) >= 0)
                {
                    byte b = (byte)value;
                    if (frame.Count == 0 && b != 0xa0) continue;
                    if (frame.Count == 1 && (b < 12 || b > 22)) { frame.Clear(); continue; }
                    frame.Add(b);
                    if (frame.Count > 1 && frame.Count == frame[1])
                    {
                        List<byte> packet = new List<byte>();
                        for (int i = 2; i < frame.Count; i++)
                        {
                            packet.Add(frame[i]);
                            if (frame[i] == 0xa0) i++;
                        }
                        frame.Clear();
                        if (packet.Count == 10 && Crc(packet.ToArray(), 8) == packet[8] + (packet[9] << 8)) Received(packet.ToArray(), "bt");
                        else Console.WriteLine("dyno: bt frame rejected (CRC or stuffing)");
                    }
                }
            }
            catch (IOException) { }
            Console.WriteLine("dyno: Bluetooth disconnected");
            lock (sendLock) if (bluetooth == stream) bluetooth = null;
        }

        // Answers a discovery request: sync string, command 2, version 0, identifier and the dyno server's TCP port.
        static void AnswerDiscovery(UdpClient discovery)
        {
            while (true)
            {
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                byte[] request = discovery.Receive(ref from);
                if (request.Length < 52 || Encoding.ASCII.GetString(request, 0, 7) != "MiriTor" || BigEndian(request, 14, 4) != 1) continue;
                Console.WriteLine("dyno: discovery from " + from + " \"" + Encoding.ASCII.GetString(request, 20, 31).TrimEnd('\0', ' ') + "\"");
                byte[] reply = new byte[54];
                Encoding.ASCII.GetBytes("MiriTor").CopyTo(reply, 0);
                reply[17] = 2;
                Encoding.ASCII.GetBytes("Dyno stand-in".PadRight(31)).CopyTo(reply, 20);
                reply[52] = WifiServerPort >> 8;
                reply[53] = WifiServerPort & 0xff;
                discovery.Send(reply, reply.Length, from);
            }
        }

        static void AcceptWifi(TcpListener listener)
        {
            while (true)
            {
                Socket client = listener.AcceptSocket();
                Start(delegate { ReadWifi(client); });
            }
        }

        // The producer registration, then NetPackets: length, command 8, version 0, payload.
        static void ReadWifi(Socket client)
        {
            try
            {
                BinaryReader reader = new BinaryReader(new NetworkStream(client));
                byte[] header = reader.ReadBytes(10);
                int length = (int)BigEndian(header, 0, 2);
                byte[] producer = reader.ReadBytes(length - 10);
                Console.WriteLine("dyno: producer registered from " + client.RemoteEndPoint + ": command " + BigEndian(header, 2, 4) +
                                  ", generation " + producer[0] + ", serial \"" + Encoding.ASCII.GetString(producer, 1, 8).Trim() + "\", type 0x" + BigEndian(producer, 9, 2).ToString("x2"));
                lock (sendLock) wifi = client;
                while (true)
                {
                    header = reader.ReadBytes(8);
                    if (header.Length < 8) break;
                    byte[] payload = reader.ReadBytes((int)BigEndian(header, 0, 2) - 8);
                    if (BigEndian(header, 2, 4) == 8 && BigEndian(header, 6, 2) == 0 && payload.Length == 8) Received(payload, "wifi");
                    else Console.WriteLine("dyno: wifi packet rejected");
                }
            }
            catch (IOException) { }
            catch (SocketException) { }
            Console.WriteLine("dyno: dyno server client disconnected");
            lock (sendLock) if (wifi == client) wifi = null;
        }

        static void Send(byte id, byte cmd, byte p0, byte p1, ushort value)
        {
            byte[] packet = { id, cmd, p0, p1, (byte)(value & 0xff), (byte)(value >> 8), 0, 0 };
            lock (sendLock)
            {
                if (bluetooth != null)
                {
                    List<byte> frame = new List<byte> { 0xa0, 0 };
                    ushort crc = Crc(packet, 8);
                    foreach (byte b in new List<byte>(packet) { (byte)(crc & 0xff), (byte)(crc >> 8) })
                    {
                        frame.Add(b);
                        if (b == 0xa0) frame.Add(0x00);
                    }
                    frame[1] = (byte)frame.Count;
                    try { bluetooth.Write(frame.ToArray(), 0, frame.Count); } catch (IOException) { bluetooth = null; }
                }
                if (wifi != null)
                {
                    byte[] stream = { 0, 16, 0, 0, 0, 8, 0, 0 };
                    try { wifi.Send(stream); wifi.Send(packet); } catch (SocketException) { wifi = null; }
                }
            }
        }

        static void SendStatus()
        {
            while (true)
            {
                if (pitSending)
                {
                    Send(0x2f, 0x0f, 0x0a, 0, masterSpeed);
                    Send(0x7f, 0x0f, 0x5b, 0, slaveSpeed);
                    Send(0x2f, 0x0f, 0x1a, 0, (ushort)(brakeActive ? 0x200 : 0));
                    Send(0x7f, 0x0f, 0x56, 0, (ushort)(brakeActive ? 0x200 : 0));
                }
                Send(0x0f, 0x25, shootout, 0, 0);
                if (bedCurrent.HasValue) Send(0x84, 0xa0, 0x32, 0, bedCurrent.Value);
                Thread.Sleep(250);
            }
        }

        static ushort Crc(byte[] bytes, int length)
        {
            ushort crc = 0xffff;
            for (int i = 0; i < length; i++)
            {
                crc ^= bytes[i];
                for (int bit = 0; bit < 8; bit++) crc = (ushort)((crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1);
            }
            return crc;
        }

        static long BigEndian(byte[] bytes, int offset, int count)
        {
            long value = 0;
            for (int i = 0; i < count; i++) value = (value << 8) + bytes[offset + i];
            return value;
        }
        #endregion

        #region What the Command Module sends
        static readonly string[] InputBits = { "RAMP_HOLD", "RAMP_UP", "RAMP_DOWN", "BTN_STOP_PRESSED", "SET_BED", "SPEED_MODE", "SNAPSHOT_SAVE",
                                               "GRAPH_CLEAR", "SCREEN_SWAP", "PIT_FAN1_OFF", "PIT_FAN1_AUTO", "PIT_FAN2_OFF", "PIT_FAN2_AUTO" };

        static void Received(byte[] p, string link)
        {
            int value = p[4] + (p[5] << 8);
            string text;
            if (p[1] == 0x01) text = "ping";
            else if (p[0] == 0x42 && p[1] == 0x2f && p[2] == 0x19) text = "knob value " + value + (p[3] == 1 ? " (x10 load/speed)" : "");
            else if (p[0] == 0x42 && p[1] == 0x2f && p[2] == 0x18) text = "digital inputs 0x" + value.ToString("x4") + Bits(value);
            else if (p[0] == 0x42 && p[1] == 0x2f && p[2] == 0x17) text = "4WD balance " + (short)value;
            else if (p[1] == 0x25 && p[2] == 0xe0) text = "HFR state 0x" + value.ToString("x4") + (value == 0xa500 ? " (handsfree)" : "");
            else if (p[1] == 0x26 && p[2] == 0x50) text = "dyno mode 0x" + value.ToString("x4") + (value == 0x35 ? " (load)" : "");
            else if (p[1] == 0xa0 && p[2] == 0x32) text = "goto position " + (value / 1000.0).ToString(CultureInfo.InvariantCulture) + " m";
            else if (p[1] == 0xd0) text = "debug info " + p[2] + " = " + (p[3] + (p[4] << 8) + (p[5] << 16));
            else if (p[1] == 0xe5 && p[2] == 0x20) text = "firmware version " + p[3] + "." + (p[4] >> 4) + "." + (((p[4] & 0x0f) << 4) + (p[5] >> 4));
            else if (p[1] == 0xe5 && p[2] == 0x30) text = "firmware CRC 0x" + value.ToString("x4");
            else if (p[1] == 0x3f) text = "config get reply " + ConfigName(p[2]) + " (" + p[3] + ") = " + value;
            else if (p[1] == 0x2f) text = "config set reply " + ConfigName(p[2]) + " = " + value;
            else if (p[1] == 0xd1) text = "Bluetooth address " + ((p[2] & 0x10) != 0 ? "set reply " : "reply ") + ((p[2] & 0x01) != 0 ? "high " : "low ") + p[3].ToString("X2") + p[4].ToString("X2") + p[5].ToString("X2");
            else text = "unknown";
            Console.WriteLine(string.Format("{0} ID 0x{1:x2} CMD 0x{2:x2} payload {3:x2} {4:x2} {5:x2} {6:x2}: {7}", link, p[0], p[1], p[2], p[3], p[4], p[5], text));
        }

        static string Bits(int value)
        {
            string text = "";
            for (int bit = 0; bit < InputBits.Length; bit++) if ((value & (1 << bit)) != 0) text += " " + InputBits[bit];
            return text;
        }
        #endregion

        #region What the operator types
        static readonly string[] ConfigNames = { "bedmode", "pda", "maxkph", "maxmph", "maxrpm", "feature", "demo", "reopen", "roller", "save" };
        static readonly byte[] ConfigIndexes = { 0x05, 0xc8, 0xc9, 0xca, 0xcb, 0xcc, 0xcd, 0xce, 0xcf, 0xfe };

        static string ConfigName(byte index)
        {
            int i = Array.IndexOf(ConfigIndexes, index);
            return i < 0 ? "0x" + index.ToString("x2") : ConfigNames[i];
        }

        static byte ConfigIndex(string name)
        {
            int i = Array.IndexOf(ConfigNames, name);
            if (i < 0) throw new ArgumentException("unknown setting " + name);
            return ConfigIndexes[i];
        }

        static ushort Number(string text)
        {
            return text.StartsWith("0x") ? ushort.Parse(text.Substring(2), NumberStyles.HexNumber) : ushort.Parse(text, CultureInfo.InvariantCulture);
        }

        static ushort Millimetres(string metres)
        {
            return (ushort)Math.Round(double.Parse(metres, CultureInfo.InvariantCulture) * 1000);
        }

        static void Command(string[] w)
        {
            if (w.Length == 0) return;
            switch (w[0] + (w.Length > 1 ? " " + w[1] : ""))
            {
                case "master speed": masterSpeed = Number(w[2]); break;
                case "slave speed": slaveSpeed = Number(w[2]); break;
                case "brake on": brakeActive = true; break;
                case "brake off": brakeActive = false; break;
                case "pit on": pitSending = true; break;
                case "pit off": pitSending = false; break;
                case "handsfree 0": case "handsfree 1": case "handsfree 2": case "handsfree 3": case "handsfree 4": case "handsfree 5":
                    Send(0x2f, 0x25, (byte)(0xa0 + Number(w[1])), 0, 0);
                    Send(0x7f, 0x25, (byte)(0xa0 + Number(w[1])), 0, 0);
                    break;
                case "shootout normal": shootout = 0x10; break;
                case "shootout standard": shootout = 0x11; break;
                case "shootout accredited": shootout = 0x12; break;
                case "ramprate": Send(0x0f, 0xa0, 0x67, 0, Number(w[1])); break;
                case "units kph": Send(0x0f, 0x6f, 0x60, 0, 0x0101); break;
                case "units mph": Send(0x0f, 0x6f, 0x60, 0, 0x0201); break;
                case "units rpm": Send(0x0f, 0x6f, 0x60, 0, 0x0301); break;
                case "set bedmode": Send(0x0f, 0x2f, 0x05, 0x80, (ushort)((Number(w[2]) & 0xff) + (Number(w[3]) << 8))); break;
                case "set roller":
                    uint roller = (uint)Math.Round(double.Parse(w[2], CultureInfo.InvariantCulture) * 100000);
                    Send(0x0f, 0x2f, 0xcf, 0x80, (ushort)(roller & 0xffff));
                    Send(0x0f, 0x2f, 0xcf, 0x81, (ushort)(roller >> 16));
                    break;
                case "set reopen": case "set save": Send(0x0f, 0x2f, ConfigIndex(w[1]), 0, 0); break;
                case "set pda": case "set maxkph": case "set maxmph": case "set maxrpm": case "set feature": case "set demo":
                    Send(0x0f, 0x2f, ConfigIndex(w[1]), 0x80, Number(w[2]));
                    break;
                case "get roller":
                    Send(0x0f, 0x3f, 0xcf, 0x00, 0);
                    Send(0x0f, 0x3f, 0xcf, 0x01, 0);
                    break;
                case "get pda": case "get maxkph": case "get maxmph": case "get maxrpm": case "get feature": case "get demo":
                    Send(0x0f, 0x3f, ConfigIndex(w[1]), 0, 0);
                    break;
                case "bed current": bedCurrent = Millimetres(w[2]); break;
                case "bed target": Send(0x04, 0xa0, 0x31, 0, Millimetres(w[2])); break;
                case "btaddr get":
                    Send(0x04, 0xd1, 0x00, 0, 0);
                    Send(0x04, 0xd1, 0x01, 0, 0);
                    break;
                case "btaddr set":
                    if (w[2].Length != 12) throw new ArgumentException("a Bluetooth address is 12 hex digits");
                    Send(0x04, 0xd1, 0x10, byte.Parse(w[2].Substring(6, 2), NumberStyles.HexNumber), (ushort)(byte.Parse(w[2].Substring(8, 2), NumberStyles.HexNumber) + (byte.Parse(w[2].Substring(10, 2), NumberStyles.HexNumber) << 8)));
                    Send(0x04, 0xd1, 0x11, byte.Parse(w[2].Substring(0, 2), NumberStyles.HexNumber), (ushort)(byte.Parse(w[2].Substring(2, 2), NumberStyles.HexNumber) + (byte.Parse(w[2].Substring(4, 2), NumberStyles.HexNumber) << 8)));
                    break;
                case "fw version": Send(0x04, 0xe5, 0x20, 0, 0); break;
                case "fw crc": Send(0x04, 0xe5, 0x30, 0, 0); break;
                case "debug reset": Send(0x04, 0x6f, 0x70, 0, 0); break;
                case "help":
                    Console.WriteLine("master speed N | slave speed N       PIT speed sensor readings (2 ms units; below 160 reads as 0)\n" +
                                      "brake on|off | pit on|off            PIT brake status | stop or resume the PIT's packets\n" +
                                      "handsfree 0..5                       PIT handsfree state (0xa0..0xa5)\n" +
                                      "shootout normal|standard|accredited  PC shootout mode\n" +
                                      "ramprate N | units kph|mph|rpm       PC ramp rate (raw) | PC unit command\n" +
                                      "set bedmode BITS TRANSMISSION        bits: 1 4WD mode, 2 master is controller, 4 4WD bed; transmission 0..7\n" +
                                      "set pda|maxkph|maxmph|maxrpm|feature|demo N, set roller METRES, set reopen, set save\n" +
                                      "get pda|maxkph|maxmph|maxrpm|feature|demo|roller\n" +
                                      "bed current|target METRES | btaddr get | btaddr set 12HEX | fw version|crc | debug reset");
                    break;
                default:
                    throw new ArgumentException("unknown command");
            }
        }
        #endregion
    }
}
