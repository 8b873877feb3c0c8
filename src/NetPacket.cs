/*
 * Builds and checks a framed network packet: an 8-byte header of length, command and version,
 * followed by a payload. toStream writes the header fields in network, big-endian byte order, then
 * the raw payload bytes. validate accepts a packet only if its command and version match the fixed
 * values and its length equals the payload size plus the header.
 */
#region --- USING ---
using System;
using System.IO;
using System.Net;
#endregion

namespace CommandModule
{
	// Network Packet Processor
	class NetPacket
	{
		#region --- VARIABLES ---
		// Packet
		public static short MIN_SIZE = 8;
		private static int COMMAND = 8;		// Command Type
        private static short VERSION = 0;	// Packet Version Number

		short length;			// Packet Length
		int command;			// Command Type
		short version;			// Packet Version Number
		byte[] payload;			// Packet Payload
		#endregion

		#region --- FUNCTIONS ---
		// Constructor
		public NetPacket()
		{
			length = 0;
			command = COMMAND;
			version = VERSION;
			payload = null;
		}

		// Constructor
		public NetPacket(byte[] payload)
		{
			// Length counts the header too, so a 12-byte payload gives 20; the short cast wraps
			// for payloads over 32,759 bytes.
			length = (short)(payload.Length + MIN_SIZE);
			command = COMMAND;
			version = VERSION;
			this.payload = payload;
		}

		// Packet Size
		public int size() { return length; }

		// Packet to Stream Conversion
		public byte[] toStream()
		{
			MemoryStream memoryStream = new MemoryStream();
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

			try
			{
				// Two bytes of length, four of command and two of version make up the 8 bytes of
				// MIN_SIZE.
				binaryWriter.Write(IPAddress.HostToNetworkOrder(length));
				binaryWriter.Write(IPAddress.HostToNetworkOrder(command));
				binaryWriter.Write(IPAddress.HostToNetworkOrder(version));

				binaryWriter.Write(payload);
			}
			catch (System.IO.IOException e)
			{
				e.ToString();
			}

			return memoryStream.ToArray();
		}

		// Get Functions
		public short getLength() { return length; }
		public int getCommand() { return command; }
		public short getVersion() { return version; }
		public byte[] getPayload() { return payload; }

		// Set Functions
		public void setLength(short length) { this.length = length; }
		public void setCommand(int command) { this.command = command; }
		public void setVersion(short version) { this.version = version; }
		public void setPayload(byte[] payload) { this.payload = payload; }

		// Validate Packet
		public static bool validate(NetPacket data)
		{
			bool validated = false;

			if (data != null)
			{
				if (data.getCommand() == COMMAND)
				{
					if (data.getVersion() == VERSION)
					{
						// The declared length must match the real payload: a length of 20 passes
						// only with a 12-byte payload.
						if (data.getLength() - MIN_SIZE == data.payload.Length)
						{
							validated = true;
						}
					}
				}
			}

			return validated;
		}
		#endregion
    }
}
