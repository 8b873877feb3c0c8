/*
 * Sends a CAN packet over the network: its bytes without a CRC become a NetPacket stream, which is
 * put and flushed through COM_Comms. The no-timestamp variant sends the same way.
 */
namespace CommandModule
{
    class NetPacketWriter : IPacketWriter
    {
        COM_Comms comms;

        public NetPacketWriter(COM_Comms comms)
        {
            this.comms = comms;
        }

        public void sendPacket(CanPacket pkt)
        {
            NetPacket netPkt = new NetPacket(pkt.toBytesNoCRC());
            byte[] stream = netPkt.toStream();

            if (stream != null)
            {
                comms.put(stream, stream.Length);
                comms.flush();
                SYS_Data.Debug.OutGoingPkts++;
            }

        }

        public void sendPacketNoTimestamp(CanPacket pkt)
        {
            sendPacket(pkt);
        }

    }
}
