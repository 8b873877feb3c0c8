namespace CommandModule
{
	// ---------------------------------------------------------------------
	// Writes a CanPacket to the device being communicated with: PacketWriter frames it for the
	// serial and Bluetooth links, NetPacketWriter wraps it in a NetPacket for the dyno server.
	// ---------------------------------------------------------------------
	interface IPacketWriter
	{
		/// <summary>
		/// Callers depend only on these two calls, so the link an implementation writes to stays
		/// hidden from them.
		/// </summary>
		void sendPacket(CanPacket pkt);
		void sendPacketNoTimestamp(CanPacket pkt);
	}
}
