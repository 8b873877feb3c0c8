/*
 * Holds the client identity used in discovery and registration, plus the server address, port and
 * TCP socket that COM_DynoServer's methods share.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace CommandModule
{
    class NetworkData
    {
        public string clientIndentifier;
        public byte clientDynoGeneration;
        public byte[] clientSerialNumber;
        public ushort clientDynoType;

        public string serverIndentifier;
        public IPAddress serverAddress;
        public int serverPort;

        //TCP/IP socket.
        public Socket TCPsocket;

        public NetworkData()
        {
            // set fixed parameters
            clientIndentifier = "Gen1 Digital Dyno (PDA)        ";
            clientDynoGeneration = 0x02;

            clientSerialNumber = new byte[8];

            string myIP = WIFIController.GetMyIP();

            // convert IP into a string of numbers with 1 trailing '>'
            // 203.0.113.043 --> >113.043           

            int d1 = myIP.IndexOf(".", 1);
            int d2 = myIP.IndexOf(".", d1 + 1);
            string sn = ">" + myIP.Substring(d2 + 1);
            sn = sn + "        ";
            char[] sn2 = sn.ToCharArray();
           
            // pack the chars
            for (int i = 0; i < 8; i++)
            {
                clientSerialNumber[i] = (byte)sn2[i];
            }

            clientDynoType = 0x0b; //Command Module == 0x0b

            // set variable parameters
            serverIndentifier = "";
            serverAddress = null;
            serverPort = 0; 
            
            TCPsocket = null;
        }
    }
}
