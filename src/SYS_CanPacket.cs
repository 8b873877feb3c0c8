/*
 * Holds one fixed-layout packet of ten bytes: ID, CMD, four payload bytes, TSL, TSH, CRCL and
 * CRCH. It converts the packet to and from byte arrays in that order, with or without the last two
 * CRC bytes. The constructor sets every field to 0.
 */
namespace CommandModule
{
    class CanPacket
    {
        public byte ID;
        public byte CMD;
        public byte TSL;
        public byte TSH;
        public byte CRCL;
        public byte CRCH;
        public byte[] Payload = new byte[4];

        public CanPacket()
        {
            ID = 0;
            CMD = 0;
            Payload[0] = 0;
            Payload[1] = 0;
            Payload[2] = 0;
            Payload[3] = 0;
            TSL = 0;
            TSH = 0;
            CRCL = 0;
            CRCH = 0;
        }


        /// <summary>
        /// Byte layout: index 0 ID, 1 CMD, 2 to 5 Payload, 6 TSL, 7 TSH, 8 CRCL, 9 CRCH.
        /// </summary>
        public byte[] toBytes()
        {
            // Packet
            byte[] bytes = new byte[10];

            bytes[0] = ID;
            bytes[1] = CMD;
            bytes[2] = Payload[0];
            bytes[3] = Payload[1];
            bytes[4] = Payload[2];
            bytes[5] = Payload[3];
            bytes[6] = TSL;
            bytes[7] = TSH;
            bytes[8] = CRCL;
            bytes[9] = CRCH;

            return bytes;
        }

        /// <summary>
        /// Same layout as toBytes, cut to the first 8 bytes, with CRCL and CRCH left out.
        /// </summary>
        public byte[] toBytesNoCRC()
        {
            byte[] bytes = new byte[8]; // Packet

            bytes[0] = ID;
            bytes[1] = CMD;
            bytes[2] = Payload[0];
            bytes[3] = Payload[1];
            bytes[4] = Payload[2];
            bytes[5] = Payload[3];
            bytes[6] = TSL;
            bytes[7] = TSH;

            return bytes;
        }

        /// <summary>
        /// Reads the same layout; the input needs at least 8 bytes, or indexing throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static CanPacket createPacket(byte[] packetBytes)
        {
            CanPacket pack = new CanPacket();

            pack.ID = packetBytes[0];
            pack.CMD = packetBytes[1];
            pack.Payload[0] = packetBytes[2];
            pack.Payload[1] = packetBytes[3];
            pack.Payload[2] = packetBytes[4];
            pack.Payload[3] = packetBytes[5];
            pack.TSL = packetBytes[6];
            pack.TSH = packetBytes[7];

            // Any array longer than 8 bytes must have at least 10, since index 9 is read. With
            // 8-byte input, CRCL and CRCH stay at the 0 set by the constructor.
            if (packetBytes.Length > 8)
            {
                pack.CRCL = packetBytes[8];
                pack.CRCH = packetBytes[9];
            }

            return pack;
        }
    }
}
