namespace CommandModule
{
	// ---------------------------------------------------------------------
	// This module encapsulates the writing of a PacketCan object to the CAN stack.
	// However as the CAN STACK handles the writes asynchronously any errors cannot be reported we therefore 
	// mask any exceptions.
	// ---------------------------------------------------------------------
	
	class PacketWriter: IPacketWriter
	{
		/// <summary>
		/// The lock is static, so writes from every PacketWriter instance are serialised, not just
		/// writes from one.
		/// </summary>
		private static object writeLock = new object();
		private COM_Comms comms;

		public PacketWriter(COM_Comms comms)
		{
			this.comms = comms;
		}

		public void sendPacket(CanPacket pkt)
		{
			try
			{
				// The timestamp must be set before the CRC is calculated. For example, 1000 splits
				// into TSL = 232 and TSH = 3.
				pkt.TSL = (byte)(SYS_Data.DState.COMSBOX_Timestamp % 256);
				pkt.TSH = (byte)(SYS_Data.DState.COMSBOX_Timestamp / 256);

				sendPacketNoTimestamp(pkt);
			}
			catch
			{
				//Don't care
			}
		}

		private byte[] wrappPacket(byte[] packet)
		{
			// probably slow
			byte[] tmpPacket = new byte[2 + (packet.Length * 2) + 1];
			// The first two bytes are reserved for the 0xa0 start marker and the length.
			int idx = 2;
			for (int i = 0; i < packet.Length; ++i)
			{
				tmpPacket[idx++] = packet[i];

				// add addition zeros for each specal char in the payload
				if (packet[i] == 0xa0)
					tmpPacket[idx++] = (byte)0x00;
			}

			tmpPacket[0] = (byte)0xa0;
			// The length counts the header bytes as well as the escaped payload.
			tmpPacket[1] = (byte)idx;

			byte[] retPacket = new byte[idx];
			for (int i = 0; i < idx; ++i)
				retPacket[i] = tmpPacket[i];

			return retPacket;
		}

		public void sendPacketNoTimestamp(CanPacket pkt)
		{
			lock (writeLock)
			{
				try
				{
					ushort CRC = COM_CRCGenerator.Calculate_CRC(pkt.toBytes(), 8, 0xffff);

					pkt.CRCL = (byte)(CRC & 0xff);
					pkt.CRCH = (byte)(CRC >> 8);

					// toBytes is called again so the wrapped bytes include the CRC just stored.
					byte[] packet = wrappPacket(pkt.toBytes());
					comms.put(packet, packet.Length);
					comms.flush();
					SYS_Data.Debug.OutGoingPkts++;
				}
				catch
				{
					//Don't care
				}
			}
		}


	}
}
