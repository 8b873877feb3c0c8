// Stand-in for 32feet.NET's InTheHand.Net.Personal (Bluetooth for Windows Mobile), which no package registry
// serves for this device. Only the members the Command Module calls. The radio is this machine's loopback:
// BluetoothClient.Connect opens a TCP connection to the endpoint named by the BLUETOOTH_SPP_ENDPOINT
// environment variable (host:port, default 127.0.0.1:5150), where the dyno stand-in listens.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace InTheHand.Net
{
    public class BluetoothAddress
    {
        private readonly long address;

        public BluetoothAddress(long address) { this.address = address; }

        // Twelve hex digits, with or without ':' separators.
        public static BluetoothAddress Parse(string text)
        {
            string digits = text.Replace(":", "");
            if (digits.Length != 12) throw new FormatException("Not a Bluetooth address: " + text);
            return new BluetoothAddress(long.Parse(digits, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
        }

        // "C": colon separated, as 00:12:F3:02:6E:45; any other format: the twelve digits.
        public string ToString(string format)
        {
            string digits = address.ToString("X12", CultureInfo.InvariantCulture);
            if (format != "C") return digits;
            string result = digits.Substring(0, 2);
            for (int i = 2; i < 12; i += 2) result += ":" + digits.Substring(i, 2);
            return result;
        }
    }

    public class BluetoothEndPoint : EndPoint
    {
        public BluetoothEndPoint(BluetoothAddress address, Guid service)
        {
            Address = address;
            Service = service;
        }

        public BluetoothAddress Address { get; private set; }
        public Guid Service { get; private set; }
    }
}

namespace InTheHand.Net.Bluetooth
{
    public enum RadioMode { PowerOff, Connectable, Discoverable }

    public static class BluetoothService
    {
        public static readonly Guid SerialPort = new Guid("00001101-0000-1000-8000-00805F9B34FB");
    }

    public class BluetoothRadio
    {
        private static readonly BluetoothRadio primaryRadio = new BluetoothRadio();

        public static BluetoothRadio PrimaryRadio { get { return primaryRadio; } }

        public RadioMode Mode { get; set; }

        // This machine has no radio address of its own: the stand-in radio answers 00:00:00:00:00:00.
        public BluetoothAddress LocalAddress { get { return new BluetoothAddress(0); } }
    }
}

namespace InTheHand.Net.Sockets
{
    using InTheHand.Net.Bluetooth;

    public class BluetoothClient : IDisposable
    {
        private TcpClient client;

        public void Connect(BluetoothEndPoint remoteEP)
        {
            if (BluetoothRadio.PrimaryRadio.Mode == RadioMode.PowerOff) throw new SocketException((int)SocketError.NetworkDown);
            string endpoint = Environment.GetEnvironmentVariable("BLUETOOTH_SPP_ENDPOINT") ?? "127.0.0.1:5150";
            int colon = endpoint.LastIndexOf(':');
            client = new TcpClient();
            client.Connect(endpoint.Substring(0, colon), int.Parse(endpoint.Substring(colon + 1), CultureInfo.InvariantCulture));
        }

        public Stream GetStream() { return client.GetStream(); }

        public void Close() { if (client != null) client.Close(); }

        public void Dispose() { Close(); }
    }
}
