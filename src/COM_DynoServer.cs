/*
 * Keeps a TCP link to a dyno server found by UDP discovery and collects the payloads of incoming
 * packets in a queue. driverThreadFunc runs the loop. While status is false it calls open, which
 * closes the old socket, may call setMode, then runs discovery and producer registration. Once
 * connected it polls getNetPacket and enqueues each validated payload, and read removes payloads
 * under the same lock. write sends on the shared socket, including every 500 ms from the ping
 * thread, and a failed send or read sets status to false so the loop reconnects. Starting
 * driverThread also starts the ping thread, and leaving the loop stops it.
 */
using System;
using System.Net.Sockets;
using System.Net;
using System.IO;
using System.Text;
using OpenNETCF.Net.NetworkInformation;
using System.Collections.Generic;

namespace CommandModule
{
    class COM_DynoServer
    {
        #region Dyno Server Discovery Constants
        /// <summary>
        /// Discovery request layout: a 14-byte sync field at offset 0, a 4-byte command at 14, a
        /// 2-byte version at 18 and a 32-byte identifier at 20, so 20 + 32 = 52 bytes in all.
        /// Numbers are in network byte order.
        /// </summary>
        const int UDP_SERVER_DISCOVERY_POSITION_SYNC_STRING = 0;
        const int UDP_SERVER_DISCOVERY_POSITION_COMMAND = 14;
        const int UDP_SERVER_DISCOVERY_POSITION_VERSION = 18;
        const int UDP_SERVER_DISCOVERY_POSITION_IDENTIFIER = 20;
        const int UDP_SERVER_DISCOVERY_SIZE_PACKET = 52;
        const int UDP_SERVER_DISCOVERY_SIZE_SYNC_STRING = 14;
        const int UDP_SERVER_DISCOVERY_SIZE_COMMAND = 4;
        const int UDP_SERVER_DISCOVERY_SIZE_VERSION = 2;
        const int UDP_SERVER_DISCOVERY_SIZE_IDENTIFIER = 32;
        const string UDP_SERVER_DISCOVERY_VALUE_SYNC_STRING = "MiriTor";
        const uint UDP_SERVER_DISCOVERY_VALUE_COMMAND = 1;
        const ushort UDP_SERVER_DISCOVERY_VALUE_VERSION = 0;

        // Server Discovery reply;
        const int UDP_SERVER_DISCOVERY_REPLY_POSITION_SYNC_STRING = 0;
        /// <summary>
        /// The reply repeats the request layout and appends a 2-byte TCP port at offset 52, so a
        /// valid reply has at least 54 bytes. Command 2 marks a reply, while the request carries 1.
        /// </summary>
        const int UDP_SERVER_DISCOVERY_REPLY_POSITION_COMMAND = 14;
        const int UDP_SERVER_DISCOVERY_REPLY_POSITION_VERSION = 18;
        const int UDP_SERVER_DISCOVERY_REPLY_POSITION_IDENTIFIER = 20;
        const int UDP_SERVER_DISCOVERY_REPLY_POSITION_CONNECTION_PORT = 52;
        const int UDP_SERVER_DISCOVERY_REPLY_SIZE_PACKET = 54;
        const uint UDP_SERVER_DISCOVERY_REPLY_VALUE_COMMAND = 2;
        const uint UDP_SERVER_DISCOVERY_REPLY_VALUE_VERSION = 0;
        #endregion

       
        #region TCP/IP Connection Registration
        /// <summary>
        /// Registration offsets: a 2-byte total length at 0, a 4-byte command at 2, a 2-byte
        /// version at 6, a 2-byte producer ID length at 8, then the ID from 10.
        /// </summary>
        const int TCP_REG_REQUEST_POSITION_MSG_LENGTH = 0;
        const int TCP_REG_REQUEST_POSITION_COMMAND = 2;
        const int TCP_REG_REQUEST_POSITION_VERSION = 6;
        const int TCP_REG_REQUEST_POSITION_PRODUCER_ID_LENGTH = 8;
        const int TCP_REG_REQUEST_POSITION_PRODUCER_ID = 10;
        
        const uint TCP_REG_REQUEST_PRODUCER_COMMAND = 3;
        const ushort TCP_REG_REQUEST_PRODUCER_VERSION = 0;
        /// <summary>
        /// The 11-byte producer ID is one generation byte, the 8-byte serial number and the 2-byte
        /// dyno type, so the whole message is 10 + 11 = 21 bytes.
        /// </summary>
        const ushort TCP_REG_REQUEST_PRODUCER_HEADER_LENGTH = 10;
        const ushort TCP_REG_REQUEST_PRODUCER_ID_LENGTH = 11;

        #endregion

        const int NET_RX_BUFFER_SIZE = 8192;
        /// <summary>
        /// Counted in poll iterations, not milliseconds. Each iteration sleeps 10 ms, so discovery
        /// waits about 500 × 10 ms = 5 s for a reply.
        /// </summary>
        const int SERVER_DISCOVERY_REPLY_TIMEOUT = 500;

        const int TCP_SEND_BUFFER_SIZE = 8192;
        const int TCP_RECEIVE_TIMEOUT = 2000;

        /// <summary>
        /// Holds the payloads of validated packets, oldest first. It is also the lock object shared
        /// by read and the driver thread.
        /// </summary>
        private Queue<byte[]> RxByteBuffer = new Queue<byte[]>();
        private ushort[] allocatedDiscoveryPorts = new ushort[] { 52123, 59748, 63123 };

        /// <summary>
        /// True while a registered TCP link is believed to be up. The driver loop sets it and reads
        /// it to decide whether to reconnect, and write, readDirect or a failed receive clear it.
        /// </summary>
        private bool status;
        NetworkData networkData;
        public ThreadControl driverThread;
        ThreadControl pingThread;
        COM_Driver comDriver;
        int discoveryIndex;

        /// <summary>
        /// Creates both threads without starting them. NetworkData's constructor builds the client
        /// identity from the local IP address here.
        /// </summary>
        public COM_DynoServer(COM_Driver comDriver)
        {
            pingThread = new ThreadControl("pingThread->Network", pingThreadFunc);
            driverThread = new ThreadControl("driverThread->Network", driverThreadFunc);
            networkData = new NetworkData();
            this.comDriver = comDriver;
        }

        public override string ToString()
        {
            string retValue = "Not Connected";
            try 
            {
                if (networkData.TCPsocket != null && networkData.TCPsocket.Connected)
                {
                    retValue = networkData.TCPsocket.LocalEndPoint.ToString() + " <-> " + networkData.TCPsocket.RemoteEndPoint.ToString();
                }
            }
            catch { }
            return retValue;
        }

        /// <summary>
        /// Returns the oldest queued payload in packet and true. When the queue is empty it returns
        /// false and leaves packet untouched.
        /// </summary>
        public bool read(ref byte[] packet)
        {
            try
            {
                lock (RxByteBuffer)
                {
                    if (RxByteBuffer.Count > 0)
                    {
                        packet = RxByteBuffer.Dequeue();
                        return true;
                    }

                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Returns status rather than the outcome of this call. A successful send leaves status as
        /// it was. Any exception sets status to false, including the one thrown while TCPsocket is
        /// still null before the first connection.
        /// </summary>
        public bool write(byte[] txBuffer, int txLength)
        {
            try
            {
                networkData.TCPsocket.Send(txBuffer, txLength, SocketFlags.None);
            }
            catch
            {
                status = false;
            }

            return status;
        }

        /// <summary>
        /// Reads one frame when bytes are waiting: a big-endian 16-bit length, a 32-bit command and
        /// a 16-bit version, then length − NetPacket.MIN_SIZE payload bytes. The reader blocks
        /// until the rest of the frame arrives. A length below MIN_SIZE consumes only those two
        /// bytes and returns null. Read errors propagate to driverThreadFunc.
        /// </summary>
        private NetPacket getNetPacket()
        {
            NetPacket packet = null;
            if (networkData.TCPsocket.Available > 0)
            {
                NetworkStream s = new NetworkStream(networkData.TCPsocket);
                BinaryReader r = new BinaryReader(s);

                // read the header to get the length
                short length = IPAddress.NetworkToHostOrder(r.ReadInt16());
                
                // form your packet
                if (length >= NetPacket.MIN_SIZE)
                {
                    packet = new NetPacket();
                    packet.setLength(length);
                    packet.setCommand(IPAddress.NetworkToHostOrder(r.ReadInt32()));
                    packet.setVersion(IPAddress.NetworkToHostOrder(r.ReadInt16()));

                    // handle payload
                    int payloadLength = packet.getLength() - NetPacket.MIN_SIZE;
                    packet.setPayload(r.ReadBytes(payloadLength));
                }
            }
            return packet;
        }

        /// <summary>
        /// Clears stale payloads and starts the ping thread. It then alternates between
        /// reconnecting and polling until the thread status becomes RequestToTerminated. An
        /// exception escaping the loop also ends it, and both exits close the socket, clear the
        /// queue and stop the ping thread.
        /// </summary>
        public void driverThreadFunc()
        {
            try
            {
                driverThread.ThreadStatus = ThreadControl.THREAD_STATUS.Running;

                // clear old bytes!
                lock (RxByteBuffer)
                {
                    RxByteBuffer.Clear();
                }
                pingThread.start();

                // Counts down failed open attempts. Starting from 4, failures run open(4),
                // open(3), open(2) and open(1), then open(0), which also calls setMode. The flag
                // is then set to 5 and a further failure brings it to 4. So every fifth
                // consecutive failed attempt, one second apart, includes the setMode calls, and a
                // success resets the count to 4.
                int powerUpCycleFlag = 4;
                while (driverThread.ThreadStatus != ThreadControl.THREAD_STATUS.RequestToTerminated)
                {
                    if (!status)
                    {
                        status = open(powerUpCycleFlag);

                        if (powerUpCycleFlag == 0)
                        {
                            powerUpCycleFlag = 5;
                        }

                        if (!status)
                        {
                            comDriver.CommsActive = false;


                            if (powerUpCycleFlag > 0)
                            {
                                powerUpCycleFlag--;
                            }

                            System.Threading.Thread.Sleep(1000);
                        }
                        else
                        {
                            powerUpCycleFlag = 4;
                            comDriver.connetionAvailabel();
                            comDriver.CommsActive = true;
                        }
                    }
                    else
                    {
                        NetPacket netPacket = null;
                        try
                        {
                            netPacket = getNetPacket();
                        }
                        catch
                        {
                            status = false;     // the server closed the link or a read failed: open it again
                        }

                        if (netPacket != null)
                        {
                            // A null packet means no data or a too-short length. Packets that fail
                            // NetPacket.validate are dropped without notice.
                            if (NetPacket.validate(netPacket))
                            {
                                lock (RxByteBuffer)
                                {
                                    RxByteBuffer.Enqueue(netPacket.getPayload());
                                }
                            }
                        }
                        // Sleeps 1 ms per poll so the loop does not spin at full speed while no
                        // data is waiting.
                        System.Threading.Thread.Sleep(1);
                    }
                }
            }
            catch
            {
            }

            // Runs after both a requested stop and an exception caught by the outer handler.
            close();

            // we may have data left so just clean it up
            lock (RxByteBuffer)
            {
                RxByteBuffer.Clear();
            }

            pingThread.requestStopping();

            driverThread.ThreadStatus = ThreadControl.THREAD_STATUS.Terminated;
        }

        /// <summary>
        /// Receives whatever is waiting into rxBuffer and returns the byte count. It returns 0 when
        /// nothing is waiting or on failure, and it sets status to true after a receive or false
        /// after a failure.
        /// </summary>
        private uint readDirect(ref byte[] rxBuffer)
        {
            uint rxLength = 0;
            try
            {
                if (networkData.TCPsocket.Available > 0)
                {
                    rxLength = (uint)networkData.TCPsocket.Receive(rxBuffer);
                    status = true;
                }
            }
            catch
            {
                status = false;
                rxLength = 0;
            }
            return rxLength;
        }

        /// <summary>
        /// Closes the previous socket first, so each attempt starts fresh. With powerCycleFlag 0 it
        /// calls setMode(0) and then setMode(1). It returns true only when discovery and
        /// registration both succeed, and it skips registration when discovery fails.
        /// </summary>
        private bool open(int powerCycleFlag)
        {
            bool retValue = false;
            close();

            if (powerCycleFlag == 0)
            {
                comDriver.setMode(0);
                comDriver.setMode(1);
            }
            
            if (doDynoServerDiscovery())
            {
                if (doProducerRegistration())
                {
                    retValue = true;
                }
            }

            return retValue;
        }

        /// <summary>
        /// Closes the socket if there is one but keeps the reference, so callers test Connected
        /// instead. It returns false once this step finishes and true only when Close throws.
        /// </summary>
        private bool close()
        {
            bool retValue = true;
            try
            {
                if (networkData.TCPsocket != null)
                {
                    networkData.TCPsocket.Close();
                }
                retValue = false;
            }
            catch
            {
            }
            return retValue;
        }

        private IPAddress calculateBroadcastAddress(IPAddress IpAddress, IPAddress SubnetMask)
        {
            byte[] iPAddressBytes = IpAddress.GetAddressBytes();
            byte[] subnetMaskBytes = SubnetMask.GetAddressBytes();

            byte[] broadcastAddress = new byte[iPAddressBytes.Length];
            for (int i = 0; i < iPAddressBytes.Length; i++)
            {
                broadcastAddress[i] = (byte)(iPAddressBytes[i] | (subnetMaskBytes[i] ^ 255));
            }
            return new IPAddress(broadcastAddress);
        }

        /// <summary>
        /// Each call moves to the next discovery port and sends one request there. The request is
        /// broadcast on every interface's subnet when SYS_Config.ServerIp is null or empty, and
        /// sent only to that address otherwise. Successive open attempts therefore cycle through
        /// the three ports.
        /// </summary>
        private void sendDynoServerDiscoveryRequest(UdpClient udpClient)
        {
            //Next UDP Discovery Port
            ushort udpPort = getNextDiscoveryPort();

            //Create Dyno Server Discovery Packet
            byte[] UDP_DSD_Request = createServerDiscoveryPacket();

            // if serverip isn't set then broadcast discovery
            if (SYS_Config.ServerIp == null || SYS_Config.ServerIp == "")
            {
                INetworkInterface[] networkInterfaces = OpenNETCF.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();

                foreach (INetworkInterface networkInterface in networkInterfaces)
                {
                    IPAddress broadcastAddress = calculateBroadcastAddress(networkInterface.CurrentIpAddress, networkInterface.CurrentSubnetMask);
                    IPEndPoint broadcastEndpoint = new IPEndPoint(broadcastAddress, udpPort);
                    udpClient.Send(UDP_DSD_Request, UDP_DSD_Request.Length, broadcastEndpoint);
                }
            }
            // send the packet to a specific address
            else
            {
                // IPAddress.Parse throws on a malformed configured address, and
                // doDynoServerDiscovery's catch turns that into a failed attempt.
                IPEndPoint ipEndpoint = new IPEndPoint(IPAddress.Parse(SYS_Config.ServerIp), udpPort);
                udpClient.Send(UDP_DSD_Request, UDP_DSD_Request.Length, ipEndpoint);
            }


        }

        /// <summary>
        /// Sends one request, then polls up to SERVER_DISCOVERY_REPLY_TIMEOUT times, stopping early
        /// if the driver thread is asked to terminate. The first datagram received decides the
        /// result. Its sender becomes serverAddress before discoveryReply_Ok checks it, and the
        /// loop breaks whether or not the check passes. Any exception yields false.
        /// </summary>
        private bool doDynoServerDiscovery()
        {
            bool dsd_OK = false;
            UdpClient udpClient = new UdpClient();
            try
            {
                sendDynoServerDiscoveryRequest(udpClient);
                for (int i = SERVER_DISCOVERY_REPLY_TIMEOUT; (i > 0) && (driverThread.ThreadStatus != ThreadControl.THREAD_STATUS.RequestToTerminated); i--)
                {
                    if (udpClient.Client.Available > 0)
                    {
                        IPEndPoint endPoint = new IPEndPoint(IPAddress.Any, 0);
                        byte[] UDP_DSD_Reply = udpClient.Receive(ref endPoint);
                        if (UDP_DSD_Reply != null)
                        {
                            networkData.serverAddress = endPoint.Address;
                            dsd_OK = (discoveryReply_Ok(UDP_DSD_Reply)); break;
                        }
                    }
                    System.Threading.Thread.Sleep(10);
                }
            }
            catch { }

            if (udpClient != null)
            {
                udpClient.Close();
            }

            return dsd_OK;
        }

        /// <summary>
        /// Advances before reading. With discoveryIndex starting at 0, the ports used are 59748,
        /// then 63123, then 52123, and the cycle repeats.
        /// </summary>
        private ushort getNextDiscoveryPort()
        {
            discoveryIndex++;
            if (discoveryIndex >= allocatedDiscoveryPorts.Length)
            {
                discoveryIndex = 0;
            }
            return allocatedDiscoveryPorts[discoveryIndex];
        }

        /// <summary>
        /// Builds the request in a zeroed array, so the unused bytes of the sync and identifier
        /// fields stay zero.
        /// </summary>
        private byte[] createServerDiscoveryPacket()
        {
            byte[] packet = new byte[UDP_SERVER_DISCOVERY_SIZE_PACKET];

            // add sync string
            byte[] string_packed = System.Text.Encoding.UTF8.GetBytes(UDP_SERVER_DISCOVERY_VALUE_SYNC_STRING);
            for (int i = 0; i < string_packed.Length; i++)
            {
                packet[i] = string_packed[i];
            }

            // add request for server (1);
            string_packed = BitConverter.GetBytes((uint)IPAddress.HostToNetworkOrder((int)UDP_SERVER_DISCOVERY_VALUE_COMMAND));
            // HostToNetworkOrder makes BitConverter's bytes come out big-endian, so command 1 is
            // sent as 00 00 00 01.
            packet[UDP_SERVER_DISCOVERY_POSITION_COMMAND] = string_packed[0];
            packet[UDP_SERVER_DISCOVERY_POSITION_COMMAND + 1] = string_packed[1];
            packet[UDP_SERVER_DISCOVERY_POSITION_COMMAND + 2] = string_packed[2];
            packet[UDP_SERVER_DISCOVERY_POSITION_COMMAND + 3] = string_packed[3];

            // add version
            string_packed = BitConverter.GetBytes((ushort)IPAddress.HostToNetworkOrder((short)UDP_SERVER_DISCOVERY_VALUE_VERSION));
            packet[UDP_SERVER_DISCOVERY_POSITION_VERSION] = string_packed[0];
            packet[UDP_SERVER_DISCOVERY_POSITION_VERSION + 1] = string_packed[1];

            // add client identifier
            string_packed = System.Text.Encoding.UTF8.GetBytes(networkData.clientIndentifier);
            // Copies exactly 31 bytes of the client identifier, so its UTF-8 form must be at least
            // that long. A shorter one throws IndexOutOfRangeException, which ends the discovery
            // attempt with false, and extra bytes are dropped.
            for (int i = 0; i < UDP_SERVER_DISCOVERY_SIZE_IDENTIFIER - 1; i++)
            {
                packet[UDP_SERVER_DISCOVERY_POSITION_IDENTIFIER + i] = string_packed[i];
            }

            // At least one character must be zero, done on the server romoval of above loop is the iterator i < 31 instead of 32
            packet[UDP_SERVER_DISCOVERY_POSITION_IDENTIFIER + UDP_SERVER_DISCOVERY_SIZE_IDENTIFIER - 1] = 0;

            return packet;
        }

        /// <summary>
        /// Accepts a reply of at least 54 bytes whose sync field matches, whose command is 2 and
        /// whose version is at least 0. It then stores the 32-byte server identifier as it stands,
        /// with any NULs, and the big-endian port. For example, bytes 0x1F 0x90 at offset 52 give
        /// port 8080.
        /// </summary>
        private bool discoveryReply_Ok(byte[] UDP_RxPacket)
        {
            bool retValue = false;
            if (UDP_RxPacket.Length >= UDP_SERVER_DISCOVERY_REPLY_SIZE_PACKET)
            {
                // Only the first 13 of the 14 sync bytes are decoded, and trailing NUL characters
                // are trimmed before the comparison.
                if (System.Text.Encoding.ASCII.GetString(UDP_RxPacket, UDP_SERVER_DISCOVERY_POSITION_SYNC_STRING, UDP_SERVER_DISCOVERY_SIZE_SYNC_STRING - 1).TrimEnd('\0') == UDP_SERVER_DISCOVERY_VALUE_SYNC_STRING)
                {
                    if (IPAddress.NetworkToHostOrder(BitConverter.ToInt32(UDP_RxPacket, UDP_SERVER_DISCOVERY_POSITION_COMMAND)) == UDP_SERVER_DISCOVERY_REPLY_VALUE_COMMAND)
                    {
                        if ((ushort)IPAddress.NetworkToHostOrder(BitConverter.ToInt16(UDP_RxPacket, UDP_SERVER_DISCOVERY_REPLY_POSITION_VERSION)) >= UDP_SERVER_DISCOVERY_REPLY_VALUE_VERSION)
                        {
                            networkData.serverIndentifier = System.Text.Encoding.ASCII.GetString(UDP_RxPacket, UDP_SERVER_DISCOVERY_REPLY_POSITION_IDENTIFIER, UDP_SERVER_DISCOVERY_SIZE_IDENTIFIER);
                            networkData.serverPort = (ushort)IPAddress.NetworkToHostOrder(BitConverter.ToInt16(UDP_RxPacket, UDP_SERVER_DISCOVERY_REPLY_POSITION_CONNECTION_PORT));
                            retValue = true;
                        }
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Opens a new IPv4 TCP socket to the discovered address and port and sends the
        /// registration message. Success means only that connect and send completed, since no reply
        /// is awaited. On any exception it closes the socket and returns false.
        /// </summary>
        private bool doProducerRegistration()
        {
            bool retValue = false;
            try
            {
                networkData.TCPsocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                IPEndPoint serverTCP_EP = new IPEndPoint(networkData.serverAddress, networkData.serverPort);
                //Create a TCP/IP socket.
                networkData.TCPsocket.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.Debug, 1);
                networkData.TCPsocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Linger, new LingerOption(false, 0));
                networkData.TCPsocket.Connect(serverTCP_EP);
                
                byte[] TCP_ProdRegPacket = createServerRegistrationPacket();
                networkData.TCPsocket.Send(TCP_ProdRegPacket, TCP_ProdRegPacket.Length, SocketFlags.None);
                retValue = true;
            }
            catch
            {
                if (networkData.TCPsocket != null)
                {
                    networkData.TCPsocket.Close();
                }
            }
            return retValue;
        }

        /// <summary>
        /// With the NetworkData defaults the bytes are: 00 15 (length 21), 00 00 00 03 (command),
        /// 00 00 (version), 00 0B (ID length 11), 02 (generation), eight serial bytes, then 00 0B
        /// (dyno type).
        /// </summary>
        private byte[] createServerRegistrationPacket()
        {
            byte[] packet = new byte[TCP_REG_REQUEST_PRODUCER_HEADER_LENGTH + TCP_REG_REQUEST_PRODUCER_ID_LENGTH];

            // add payload size for first two bytes
            byte[] string_packed = BitConverter.GetBytes((ushort)IPAddress.HostToNetworkOrder((short)packet.Length));
            for (int i = 0; i < string_packed.Length; i++)
            {
                packet[i] = string_packed[i];
            }

            // request producer registration
            string_packed = BitConverter.GetBytes((uint)IPAddress.HostToNetworkOrder((int)TCP_REG_REQUEST_PRODUCER_COMMAND));
            packet[TCP_REG_REQUEST_POSITION_COMMAND] = string_packed[0];
            packet[TCP_REG_REQUEST_POSITION_COMMAND + 1] = string_packed[1];
            packet[TCP_REG_REQUEST_POSITION_COMMAND + 2] = string_packed[2];
            packet[TCP_REG_REQUEST_POSITION_COMMAND + 3] = string_packed[3];

            // add version
            string_packed = BitConverter.GetBytes((ushort)IPAddress.HostToNetworkOrder((short)TCP_REG_REQUEST_PRODUCER_VERSION));
            packet[TCP_REG_REQUEST_POSITION_VERSION] = string_packed[0];
            packet[TCP_REG_REQUEST_POSITION_VERSION + 1] = string_packed[1];

            // add producer id length
            string_packed = BitConverter.GetBytes((ushort)IPAddress.HostToNetworkOrder((short)TCP_REG_REQUEST_PRODUCER_ID_LENGTH));
            packet[TCP_REG_REQUEST_POSITION_PRODUCER_ID_LENGTH] = string_packed[0];
            packet[TCP_REG_REQUEST_POSITION_PRODUCER_ID_LENGTH + 1] = string_packed[1];

            // add dyno generation
            packet[TCP_REG_REQUEST_POSITION_PRODUCER_ID] = networkData.clientDynoGeneration;

            // add serial number

            for (int i = 0; i < networkData.clientSerialNumber.Length; i++)
            {
                // An 8-byte serial fills offsets 11 to 18, which leaves offsets 19 and 20 for the
                // dyno type. A longer serial would run past the 21-byte array and throw.
                packet[TCP_REG_REQUEST_POSITION_PRODUCER_ID + 1 + i] = networkData.clientSerialNumber[i];
            }

            // add dyno type
            string_packed = BitConverter.GetBytes((ushort)IPAddress.HostToNetworkOrder((short)networkData.clientDynoType));
            for (int i = 0; i < string_packed.Length; i++)
            {
                packet[TCP_REG_REQUEST_POSITION_PRODUCER_ID + 1 + networkData.clientSerialNumber.Length + i] = string_packed[i];
            }
            return packet;
        }

        private NetPacket createNetPingPacket()
        {
            CanPacket pingPacket = PacketFactory.createPingPacket();
            NetPacket netPingPacket = new NetPacket(pingPacket.toBytesNoCRC());
            return netPingPacket;
        }

        /// <summary>
        /// Builds the ping stream once and sends it through write every 500 ms until asked to stop.
        /// A failed send sets status to false, so a dead link is noticed even while no packets
        /// arrive.
        /// </summary>
        private void pingThreadFunc()
        {
            pingThread.ThreadStatus = ThreadControl.THREAD_STATUS.Running;

            NetPacket pingPacket = createNetPingPacket();
            while (pingThread.ThreadStatus != ThreadControl.THREAD_STATUS.RequestToTerminated)
            {
                System.Threading.Thread.Sleep(500);
                byte[] stream = pingPacket.toStream();
                write(stream, stream.Length);

            }
            pingThread.ThreadStatus = ThreadControl.THREAD_STATUS.Terminated;
        }

        /// <summary>
        /// Returns the local end point (address and port) of the connected socket, or N/A when
        /// there is no connected socket.
        /// </summary>
        public string getServerIpAddress()
        {
            string ipString = "N/A";
            if (networkData.TCPsocket != null && networkData.TCPsocket.Connected)
            {
                ipString = networkData.TCPsocket.LocalEndPoint.ToString();
            }
            return ipString;
        }

    }
}
