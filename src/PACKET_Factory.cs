using System;

namespace CommandModule
{
	//
	// PacketFactory
	//
	internal class PacketFactory
	{
		//
		// Create the packet to sent to the PIT Controller
		//	Display Controller Ping Request
		//
		// Returns: CAN Packet
		//
        public static CanPacket createPingPacket()
        {
            CanPacket packet = new CanPacket(); 

            packet.ID		= 0x41;
            packet.CMD      = Can_CMD_Defs.CAN_CMD_DISPLAY_PING;

			// The ping packet carries no data, so all payload bytes are zero.
			packet.Payload[0] = 0;
			packet.Payload[1] = 0;
			packet.Payload[2] = 0;
			packet.Payload[3] = 0;

            return packet;
        }

		//
		// Create the packet to sent to PIT Controller
		//	Knob Value Sent
		//
		// Returns: CAN Packet
		//
        public static CanPacket createKnobPacket()
        {
            CanPacket packet = new CanPacket();
			ushort    data   = 0;

			// Payload[1] is 0x01 only when the mode carries a knob value. Ramp modes and unmatched
			// modes leave it at 0, and data stays 0.
			packet.Payload[1] = 0;

			//
			// Set the Requested Bed or speed 
			//
			if ( SYS_Data.CMS.requestedMode.Mode == UNITS_Mode.setBed )
			{
				// Set-bed mode always sends the fixed value 300.
				data = 300;
				packet.Payload[1] = 0x01;
			}
			else if ( SYS_Data.CMS.requestedMode.Mode == UNITS_Mode.speed )
			{
				// RPM control does not send / 10
				if ( SYS_Config.SpeedUnits == UNITS_TYPE.rpm )
				{
					// Rpm values, and any value under engine speed control, are sent unscaled.
					data = (ushort) ( SYS_Data.CMS.requestedSpeed.BaseValue );
				}
                // additional check for Engine Speed Control
				else if ( SYS_Config.SpeedControl == SPEED_CONTROL_TYPE.engine )
				{
					data = (ushort) ( SYS_Data.CMS.requestedSpeed.BaseValue ); 
                }
                else
				{
					// Other speeds are sent times ten, for example 55.5 becomes 555. A scaled
					// value above 65535 does not fit the 16-bit field.
					data = (ushort) ( SYS_Data.CMS.requestedSpeed.BaseValue * 10 );
				}
				packet.Payload[1] = 0x01;
			}
			else
			if ( SYS_Data.CMS.requestedMode.Mode == UNITS_Mode.load )
			{
				data = (ushort) ( SYS_Data.CMS.requestedLoad.BaseValue * 10 );
				packet.Payload[1] = 0x01;
			}
			else
			if (   ( SYS_Data.CMS.requestedMode.Mode == UNITS_Mode.rampDown )
			    || ( SYS_Data.CMS.requestedMode.Mode == UNITS_Mode.rampHold ) 
				|| ( SYS_Data.CMS.requestedMode.Mode == UNITS_Mode.rampUp )    )
			{
				data = (ushort) ( SYS_Data.getCurrentRampRate().BaseValue );
			}

			// Set Packet Data
            packet.ID	= Can_ID_Defs.CAN_ID_HMI_PITCTL_REQUEST;
            packet.CMD	= Can_CMD_Defs.CAN_CMD_USER_VALUE;

			packet.Payload[0] = 0x19;

			// The value goes out low byte first. For example 555 (0x022B) gives Payload[2]=0x2B
			// and Payload[3]=0x02.
			packet.Payload[2] = (byte) (data % 0x100);
			packet.Payload[3] = (byte) (data / 0x100);

            return packet;
        }

		//
		// Create the packet to sent to PIT Controller
		//	Digital Inputs
		//
		// Returns: CAN Packet
		//
        public static CanPacket createDigitalInputsPacket()
        {
			ushort    data   = 0;

			// Check to see if a graph clear has been requested, if so
			//  send the packet for one cycle
			if ( SYS_Data.CMS.requestedMode.GraphClearRequested > 0 )
			{
				data |= Can_CMD_USER_Bits.GRAPH_CLEAR;
				SYS_Data.CMS.requestedMode.GraphClearRequested--;
			}

			// Check to see if a snapshot has been requested, if so
			//  send the packet for one cycle
			if ( SYS_Data.CMS.requestedMode.SnapshotRequested > 0 )
			{
				data |= Can_CMD_USER_Bits.SNAPSTHOT_SAVE;
				SYS_Data.CMS.requestedMode.SnapshotRequested--;
			}

			// Check to see if the screen swap has been requested, if so
			//  send the packet for one cycle
			if ( SYS_Data.CMS.requestedMode.SwapScreensRequested > 0 )
			{
				data |= Can_CMD_USER_Bits.SCREEN_SWAP;
				SYS_Data.CMS.requestedMode.SwapScreensRequested--;
			}

			switch ( SYS_Data.CMS.requestedMode.Mode )
			{
				case UNITS_Mode.setBed:
				{
					data |= Can_CMD_USER_Bits.SET_BED;
					break;
				}

				case UNITS_Mode.brake:
				{
					data |= Can_CMD_USER_Bits.BTN_STOP_PRESSED;
					break;
				}

				// Ramp up and ramp down always include RAMP_HOLD as well as their own direction
				// bit.
				case UNITS_Mode.rampUp:
				{
					data |= Can_CMD_USER_Bits.RAMP_HOLD;
					data |= Can_CMD_USER_Bits.RAMP_UP;
					break;
				}
				case UNITS_Mode.rampDown:
				{
					data |= Can_CMD_USER_Bits.RAMP_HOLD;
					data |= Can_CMD_USER_Bits.RAMP_DOWN;
					break;
				}
				case UNITS_Mode.rampHold:
				{
					data |= Can_CMD_USER_Bits.RAMP_HOLD;
					break;
				}
				case UNITS_Mode.load:
				{
					data |= Can_CMD_USER_Bits.RAMP_HOLD;
					break;
				}
				// Speed mode sets the same SET_BED bit as set-bed mode; only the knob packet tells
				// the two apart.
				case UNITS_Mode.speed:
				{
					data |= Can_CMD_USER_Bits.SET_BED;
					break;
				}
				// NoLoad sets no mode bit. Modes without a case, such as handsfree, also add
				// nothing here.
				case UNITS_Mode.noLoad:
				{
					break;
				}
			}

			// Speed Control Mode
			if ( SYS_Config.SpeedControl == SPEED_CONTROL_TYPE.engine )
			{
				data |= Can_CMD_USER_Bits.SPEED_MODE;
			}

			// FANS
			switch ( SYS_Config.FanMode1 )
			{
				case FAN_CONTROL_TYPE.STATE_off:
				{
					data |= Can_CMD_USER_Bits.PIT_FAN1_OFF;
					break;
				}
				case FAN_CONTROL_TYPE.STATE_auto:
				{
					data |= Can_CMD_USER_Bits.PIT_FAN1_AUTO;
					break;
				}
				case FAN_CONTROL_TYPE.STATE_on:
				{
					// Fan "on" is encoded as the OFF and AUTO bits together. The PC state sets
					// neither.
					data |= (Can_CMD_USER_Bits.PIT_FAN1_OFF | Can_CMD_USER_Bits.PIT_FAN1_AUTO);
					break;
				}
				case FAN_CONTROL_TYPE.STATE_PC:
				{
					break;
				}
			}

			switch ( SYS_Config.FanMode2 )
			{
				case FAN_CONTROL_TYPE.STATE_off:
				{
					data |= Can_CMD_USER_Bits.PIT_FAN2_OFF;
					break;
				}
				case FAN_CONTROL_TYPE.STATE_auto:
				{
					data |= Can_CMD_USER_Bits.PIT_FAN2_AUTO;
					break;
				}
				case FAN_CONTROL_TYPE.STATE_on:
				{
					data |= (Can_CMD_USER_Bits.PIT_FAN2_OFF | Can_CMD_USER_Bits.PIT_FAN2_AUTO);
					break;
				}
				case FAN_CONTROL_TYPE.STATE_PC:
				{
					break;
				}                    
			}


			// Create packet
            CanPacket packet = new CanPacket();
            
			packet.ID		= Can_ID_Defs.CAN_ID_HMI_PITCTL_REQUEST;
            packet.CMD      = Can_CMD_Defs.CAN_CMD_USER_VALUE;

			packet.Payload[0] = 0x18;
			packet.Payload[1] = 0x00;

			packet.Payload[2] = (byte) (data % 0x100);
			packet.Payload[3] = (byte) (data / 0x100);


            return packet;
        }


		//
		// Create the packet to sent to PIT Controller
		//	Handz Free
		//
		// Returns: CAN Packet
		//
        public static CanPacket createHFRModePacket()
        {
			ushort    data;

			// Set the Handsfree mode
			if ( SYS_Data.CMS.requestedMode.Mode == UNITS_Mode.handsfree )
			{
				// Only these two fixed words are ever sent for this command.
				data = 0xA500;
			}
			else
			{
				data = 0x5050;
			}

			CanPacket packet = new CanPacket(); 

            packet.ID		= Can_ID_Defs.CAN_ID_HMI_PITCTL_REQUEST;
            packet.CMD      = Can_CMD_Defs.CAN_CMD_HFR_STATE;

			packet.Payload[0] = 0xE0;
			packet.Payload[1] = 0x00;

			packet.Payload[2] = (byte) (data % 0x100);
			packet.Payload[3] = (byte) (data / 0x100);

            return packet;
        }


		//
		// Create the packet to sent to PIT Controller
		//	DYNO Packet
		//
		// Returns: CAN Packet
		//
        public static CanPacket createDynoModePacket()
        {
			ushort    data;

			// Set the Dyno mode
			if ( SYS_Data.CMS.requestedMode.Mode == UNITS_Mode.load )
			{
				data = 0x0035;
			}
			else
			{
				data = 0x0053;
			}

			CanPacket packet = new CanPacket(); 

            packet.ID		= Can_ID_Defs.CAN_ID_HMI_PITCTL_REQUEST;
            packet.CMD      = Can_CMD_Defs.CAN_CMD_DYNO_MODE;

			packet.Payload[0] = 0x50;
			packet.Payload[1] = 0x00;

			packet.Payload[2] = (byte) (data % 0x100);
			packet.Payload[3] = (byte) (data / 0x100);

            return packet;
        }


		//
		// Create the packet to sent to PIT Controller
		//	Balance
		//
		// Returns: CAN Packet
		//
        public static CanPacket create4WDBalancePacket()
        {
			ushort    data;

			if ( SYS_Data.CMS.requestedMode.ManualBalanceRequested == true )
			{
				if ( SYS_Data.DState.PC_TransmissionType == TRANSMISSIONS.Locked_4WD )
				{
					// The cast goes through short so a negative result keeps its 16-bit
					// two's-complement pattern. For example 5 * -10 = -50 gives 0xFFCE, and a
					// locked 4WD value of 50 / -10 = -5 gives 0xFFFB.
					data = (ushort) (short) ( SYS_Data.CMS.requestedBalance.BaseValue / -10 );
				}
				else
				{
					data = (ushort) (short) ( SYS_Data.CMS.requestedBalance.BaseValue * -10 );
				}
			}
			else
			{
				// When no manual balance is requested, the packet still goes out, carrying 0.
				data = 0;
			}


            CanPacket packet = new CanPacket();

            packet.ID		= Can_ID_Defs.CAN_ID_HMI_PITCTL_REQUEST;
            packet.CMD      = Can_CMD_Defs.CAN_CMD_USER_VALUE;

			packet.Payload[0] = 0x17;
			packet.Payload[1] = 0x00;

			packet.Payload[2] = (byte) (data % 0x100);
			packet.Payload[3] = (byte) (data / 0x100);

            return packet;
        }


		//
		// Create the packet to sent to PIT Controller
		//	Requested position
		//
		// Returns: CAN Packet
		//
        public static CanPacket createRequestedPositionPacket()
        {
            CanPacket packet = null;

            // The method returns null when the requested position is 0, so callers must check
            // before sending. A position of 2 is sent as 2000.
            if ( SYS_Data.DState.BED_RequestedPosition != 0 )
            {
                packet = new CanPacket();
                ushort    data   = (ushort) ( SYS_Data.DState.BED_RequestedPosition * 1000 );

                packet.ID	= Can_ID_Defs.CAN_ID_PITCTL_REQUEST;
                packet.CMD	= Can_CMD_Defs.CAN_CMD_GOTO_POSITION;

                packet.Payload[0] = 0x32;
                packet.Payload[1] = 0x00;

                packet.Payload[2] = (byte) (data % 0x100);
                packet.Payload[3] = (byte) (data / 0x100);
            }

            return packet;
        }


		//
		// Create the packet to sent to Display Controller
		//
		//	Debug Info
		//
		// Returns: CAN Packet
		//
        public static CanPacket createDebugInfoPacket( int index )
        {
            CanPacket packet = null;
			// The index wraps, so successive calls cycle through the values. A negative index, or
			// an n above 6, matches no case, and the packet then goes out with ID 0 and value 0.
			int       n      = index % SYS_Debug.kNumInfo;
			long      lData  = 0;
			byte      nID    = 0;

            switch ( n )
			{
				case 0:	// Packet Diff Min
				{
					nID   = 2;
					lData = SYS_Data.Debug.MinDiff * 1000;
					break;
				}
				case 1:	// Packet Diff Max
				{
					nID   = 3;
					lData = SYS_Data.Debug.MaxDiff * 1000;
					break;
				}
				case 2:	// Packet Diff Last
				{
					nID   = 4;
					lData = SYS_Data.Debug.LastDiff * 1000;
					break;
				}
				case 3:	// Incomming Packets
				{
					nID   = 17;
					lData = SYS_Data.Debug.IncomingPkts;
					break;
				}
				case 4:	// Detected Cand errors
				{
					nID   = 19;
					lData = SYS_Data.Debug.DetectedErrors;
					break;
				}
				case 5:	// Outgoing packets
				{
					nID   = 20;
					lData = SYS_Data.Debug.OutGoingPkts;
					break;
				}
				case 6:	// Memory used
				{
					nID   = 28;
					// Rounds bytes to the nearest KiB: 1536 + 512 = 2048, and 2048 / 1024 = 2.
					lData = (GC.GetTotalMemory(false) + 512)/1024;
					break;
				}

			}
			
            packet = new CanPacket();
                
			packet.ID		= Can_ID_Defs.CAN_ID_HMI_DEBUG_CNT;
            packet.CMD      = Can_CMD_Defs.CAN_CMD_DEBUG;

			packet.Payload[0] = nID;
            // Only the low 24 bits are sent, so counts of 16777216 or more wrap.
            packet.Payload[1] = (byte)(lData & 0xFF);
			packet.Payload[2] = (byte)((lData >>  8) & 0xFF);
			packet.Payload[3] = (byte)((lData >> 16) & 0xFF);

			return packet;
        }

		public static CanPacket createFWVersionPacket( int ID )
        {
			CanPacket packet = new CanPacket();

            // The high nibble of ID is added to the base CAN ID; for example ID 0x25 adds 2.
            packet.ID		= (byte) (Can_ID_Defs.CAN_ID_HMI_DIP_SWITCH + ( ID >> 4 ));
			packet.CMD		= Can_CMD_Defs.CAN_CMD_BOOT;

			packet.Payload[0] = Can_CMD_BOOT_Bits.BOOT_FW_VERSION;

			packet.Payload[1] = SYS_Version.ReleaseVersionMajor;
			// Payload[2] packs the low nibble of minor with the high nibble of sub, and Payload[3]
			// carries sub's low nibble. For example minor 3 and sub 0x45 give 0x34 and 0x50.
			packet.Payload[2] = (byte) ( ( (SYS_Version.ReleaseVersionMinor & 0x0f) << 4) + ( (SYS_Version.ReleaseVersionSub & 0xf0) >> 4) );
			packet.Payload[3] = (byte) ( (SYS_Version.ReleaseVersionSub & 0x0f) << 4);

            return packet;
        }
		
		public static CanPacket createFWCRCPacket()
        {
			ushort crc    = 0;
			CanPacket packet = new CanPacket();

            packet.ID		= 0x40;
			packet.CMD		= Can_CMD_Defs.CAN_CMD_BOOT;

			packet.Payload[0] = Can_CMD_BOOT_Bits.BOOT_FW_CRC;

			packet.Payload[1] = 0xFF;

			packet.Payload[2] = (byte) (crc % 0x100);
			packet.Payload[3] = (byte) (crc / 0x100);

            return packet;
        }

	}
}
