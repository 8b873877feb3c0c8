using System;

namespace CommandModule
{
    class PacketTester
    {
        /// <summary>
        /// All parser state is static, so bytes from only one stream may be fed through testPacket,
        /// one call at a time.
        /// </summary>
        private enum STATES {WAITING_FOR_SYNCL = 0, WAITING_FOR_SYNCH, GETTING_DATA};

        private static STATES TFP_State  = STATES.WAITING_FOR_SYNCL;
        private static byte TFP_Data_Index;
        private static byte[] TFP_Data = new byte[22];
        private static byte[] TFP_Packet = new byte[10];
        private static bool TFP_errorFlag;
        private static byte TFP_rxDataIndex;
        private static byte TFP_loop;
        private static ushort TFP_packetCRC;

        /// <summary>
        /// Feeds one received byte. A complete packet whose CRC matches goes to
        /// PacketParser.processPacket with writer.
        /// </summary>
        public static void testPacket ( byte Rx_Byte, IPacketWriter writer) 
        {
        
            // Cleared for every byte so the reset at the end reacts only to an error found on this
            // byte.
            TFP_errorFlag = false;

            //----------------------------------------------------------------------
		    // If waiting for L8 character
		    //----------------------------------------------------------------------	
		    if(TFP_State == STATES.WAITING_FOR_SYNCL)
		    {
			    if( Rx_Byte == 0xa0 )
			    {
				    TFP_Data[0] = (byte)0xa0;
				    TFP_State   = STATES.WAITING_FOR_SYNCH;
			    }	
                else
                {
                    // A stray byte before sync counts as an error but needs no reset, since the
                    // state is already waiting for sync.
                    SYS_Data.Debug.DetectedErrors++;
                }
            }
		    //----------------------------------------------------------------------
		    // If waiting for L7 character
		    //----------------------------------------------------------------------
            else if (TFP_State == STATES.WAITING_FOR_SYNCH)
		    {
			    // The length counts the two header bytes. So 12 is the least that can carry 10
			    // packet bytes, and 22 fills TFP_Data exactly.
			    if(Rx_Byte >11 &&  Rx_Byte < 23)
			    {  
				    TFP_Data[1] = Rx_Byte;
				    TFP_Data_Index = 2;
				    TFP_State= STATES.GETTING_DATA;
			    }
			    else
			    {
				    SYS_Data.Debug.DetectedErrors++;
                    TFP_errorFlag = true;
			    }
		    }
		    //----------------------------------------------------------------------
		    // If getting data
		    //----------------------------------------------------------------------
            else if (TFP_State == STATES.GETTING_DATA)
		    {
			    TFP_Data[TFP_Data_Index++] = Rx_Byte;

			    //If length is correct, full packet has been received
			    if(TFP_Data_Index == TFP_Data[1])
			    {
				    //Ignore the doubled characters, setup TFP_Packet
				    TFP_rxDataIndex = 0;

				    TFP_loop = 2;

				    // Removes the doubling: 0xa0 followed by 0x00 becomes one 0xa0. A 0xa0
				    // followed by anything else, or as the last byte, fails the packet. Example: a
				    // length of 13 with one doubled 0xa0 gives 11 raw bytes after the header and
				    // 10 packet bytes.
				    for(; TFP_loop < TFP_Data[1]; TFP_loop++)
				    {
					    //If found a doubled character
					    if(TFP_Data[TFP_loop] == 0xa0)
					    {					
						    //Double characters only allowed for 0xa0 characters
						    //0xa0 characters cannot be doubled on their own
						    //Characters 0x00 - 0x0a are always doubled
						    if(TFP_loop != TFP_Data[1]-1 && TFP_Data[TFP_loop+1] == 0x00)
						    {
							    //If nothing is too big for the small minded!
							    if(TFP_rxDataIndex < 10)
							    {
								    TFP_Packet[TFP_rxDataIndex++] = 0xa0;	//Only add single character
								    TFP_loop++;							        //Ignore the next character
							    }
							    else
							    {
								    SYS_Data.Debug.DetectedErrors++;
                                    TFP_errorFlag = true;
                                    break;
							    }
						    }
						    else
						    {
							    //Packet corrupted by change or loss of a single bit, since 0xa0 must be doubled
							    SYS_Data.Debug.DetectedErrors++;
                                TFP_errorFlag = true;
                                break;
						    }
					    }
					    else 
					    {
						    if(TFP_rxDataIndex < 10)
						    {
							    TFP_Packet[TFP_rxDataIndex++] = TFP_Data[TFP_loop];
						    }
						    else 
						    {
							    SYS_Data.Debug.DetectedErrors++;
                                TFP_errorFlag = true;
                                break;
						    }
					    }
				    }

                    //A packet is 10 bytes once the doubled characters are ignored: a shorter one is not checked
                    if (TFP_rxDataIndex < 10)
                    {
                        SYS_Data.Debug.DetectedErrors++;
                        TFP_errorFlag = true;
                    }

                    if (!TFP_errorFlag)
                    {
					//----------------------------------------------------------------------
					// Check TFP_Packet
					//----------------------------------------------------------------------				
					TFP_packetCRC = (ushort)((TFP_Packet[9] << 8) + TFP_Packet[8]);

					if(TFP_packetCRC == COM_CRCGenerator.Calculate_CRC(TFP_Packet, 8, 0xffff) )
					{
						PacketParser.processPacket(TFP_Packet, writer);
					}
					else
					{
						SYS_Data.Debug.DetectedErrors++;
                        TFP_errorFlag = true;						
                    }

                    // Reached whether or not the CRC matched, so the next byte is always looked
                    // for as a new 0xa0.
                    TFP_State = STATES.WAITING_FOR_SYNCL;
                    TFP_Data_Index = 0;
                    }
			    }
		    }

            // Reset if there was an error			
		    if(TFP_errorFlag)
		    {
                TFP_State = STATES.WAITING_FOR_SYNCL;
		    }
        }
    }
}
