namespace CommandModule
{
    // 16-bit CRC of the serial and Bluetooth packets (polynomial 0xA001, reflected); sent low byte first.
    class COM_CRCGenerator
    {
        /// <summary>
        /// length may be less than bytes.Length, so a trailing CRC can be left out; passing an
        /// earlier result as seed continues the CRC over another buffer.
        /// </summary>
        public static ushort Calculate_CRC(byte[] bytes, int length, ushort seed)
        {
            ushort crc = seed;

            for (int i = 0; i < length; i++)
            {
                // Each byte goes into the low end and is shifted out over eight rounds; a length
                // past the array's end throws.
                crc ^= bytes[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    if ((crc & 0x0001) != 0)
                    {
                        crc = (ushort)((crc >> 1) ^ 0xA001);
                    }
                    else
                    {
                        crc = (ushort)(crc >> 1);
                    }
                }
            }
            return crc;
        }
    }
}
