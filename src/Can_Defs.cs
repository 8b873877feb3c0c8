namespace CommandModule
{
	//
	// CAN identifiers of the command module's packets: the high nibble is the sender (4: the command
	// module), the low nibble the receiver (1: comms box, 2: PIT controller, 8: bed controller, f: PC).
	// Replies go to 0x40 + the sender of the request.
	//
	internal class Can_ID_Defs
	{
		public const byte CAN_ID_HMI_DIP_SWITCH			= 0x40;
		public const byte CAN_ID_HMI_PITCTL_REQUEST		= 0x42;
		public const byte CAN_ID_PITCTL_REQUEST			= 0x48;
		public const byte CAN_ID_HMI_DEBUG_CNT			= 0x4f;
	}

	//
	// CAN commands
	//
	internal class Can_CMD_Defs
	{
		public const byte CAN_CMD_DISPLAY_PING			= 0x01;
		public const byte CAN_CMD_HFR_STATE				= 0x25;
		public const byte CAN_CMD_DYNO_MODE				= 0x26;
		public const byte CAN_CMD_USER_VALUE			= 0x2f;
		public const byte CAN_CMD_GOTO_POSITION			= 0xa0;
		public const byte CAN_CMD_DEBUG					= 0xd0;
		public const byte CAN_CMD_BOOT					= 0xe5;
	}

	//
	// Bits of the digital inputs value (CAN_CMD_USER_VALUE, index 0x18)
	//
	internal class Can_CMD_USER_Bits
	{
		public const ushort RAMP_HOLD					= 0x0001;
		public const ushort RAMP_UP						= 0x0002;
		public const ushort RAMP_DOWN					= 0x0004;
		public const ushort BTN_STOP_PRESSED			= 0x0008;
		public const ushort SET_BED						= 0x0010;
		public const ushort SPEED_MODE					= 0x0020;
		public const ushort SNAPSTHOT_SAVE				= 0x0040;
		public const ushort GRAPH_CLEAR					= 0x0080;
		public const ushort SCREEN_SWAP					= 0x0100;
		public const ushort PIT_FAN1_OFF				= 0x0200;
		public const ushort PIT_FAN1_AUTO				= 0x0400;
		public const ushort PIT_FAN2_OFF				= 0x0800;
		public const ushort PIT_FAN2_AUTO				= 0x1000;
	}

	//
	// Boot requests (CAN_CMD_BOOT, payload 0)
	//
	internal class Can_CMD_BOOT_Bits
	{
		public const byte BOOT_FW_VERSION				= 0x20;
		public const byte BOOT_FW_CRC					= 0x30;
	}
}
