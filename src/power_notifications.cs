using System;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using HWND = System.IntPtr;
using HMQUEUE = System.IntPtr;
using OpenNETCF.Net.NetworkInformation;

namespace CommandModule
{
	/// <summary>
	/// Static front for a shared PowerNotifications instance; each construction replaces that
	/// instance.
	/// </summary>
	internal class SYS_Power
	{
		public enum powerStates
		{
			Power_On,
			Power_Off,
			Power_Critical,
			Power_Boot,
			Power_Idle,
			Power_Suspend,
			Power_Reset,
			Unknown,
		}

		public enum powerDeviceStates
		{
			PwrDeviceUnspecified = -1,
			D0 = 0,
			D1,
			D2,
			D3,
			D4
		};

		private static PowerNotifications powerNotifications;

		static public powerStates PowerState
		{
			get
			{
				// Before any SYS_Power is constructed this reports Unknown, and PoweredOn reports
				// false.
				if ( powerNotifications != null )
				{
					return powerNotifications.PowerState;
				}
				else
				{
					return powerStates.Unknown;
				}
			}
		}

		static public bool PoweredOn
		{
			get
			{
				if ( powerNotifications != null )
				{
					return powerNotifications.PoweredOn;
				}
				else
				{
					return false;
				}
			}
			set
			{
				// Requires a SYS_Power to have been constructed first.
				powerNotifications.PoweredOn = value;
			}
		}

		/// <summary>
		/// Created during static initialization, so a failed native initialization surfaces as
		/// TypeInitializationException on the first use of SYS_Power.
		/// </summary>
		private static WIFIController powerWIFI = new WIFIController();

		static public void WLAN_Power( bool state)
		{
			if (state)
			{
				powerWIFI.Enable();
			}
			else
			{
				powerWIFI.Disable();
			}
		}

		public SYS_Power()
		{
			powerNotifications = new PowerNotifications( );
		}

		public void start()
		{
			powerNotifications.Start( );
		}

		public void stop()
		{
			powerNotifications.Stop( );
		}
	}

	/// <summary>
	/// Receives power broadcasts from a message queue on a background thread and keeps the latest
	/// state for other threads.
	/// </summary>
	internal class PowerNotifications
	{
		// MARK: ENUMS
		/// <summary>
		/// Messages that can be posted via the GWES_POWER message queue.
		/// </summary>
		public enum PPN_Message
		{

			/// <summary>
			/// A power change has occurred on the device.
			/// </summary>
			PPN_REEVALUATESTATE = 0x0001,

			/// <summary>
			/// A power change has occurred on the device.
			/// </summary>
			PPN_POWERCHANGE = 0x0002,

			/// <summary>
			/// Suspend key has been pressed 
			/// </summary>
			PPN_SUSPENDKEYPRESSED = PPN_POWERBUTTONPRESSED,

			/// <summary>
			/// Suspend key has been released
			/// </summary>
			PPN_SUSPENDKEYRELEASED = 0x0005,

			/// <summary>
			/// An application specific button has been pressed.
			/// </summary>
			PPN_APPBUTTONPRESSED = 0x0006,

			/// <summary>
			/// power button pressed
			/// </summary>
			PPN_POWERBUTTONPRESSED = 0x0004,

			/// <summary>
			/// unattended asset
			/// </summary>
			PPN_UNATTENDEDMODE = 0x0003,

			PPN_OEMBASE = 0x00010000,
		}

		/// <summary>
		/// Passed to SetSystemPowerState to force a new device state.
		/// </summary>
		public enum PowerStateForce
		{
			/// <summary>
			/// System is running in ON state
			/// 
			/// Note: This flag must not be used in a call to SetSystemPowerState, otherwise SetSystemPowerState returns ERROR_INVALID_PARAMETER.
			/// </summary>
			POWER_STATE_ON = 0x00010000,
			/// <summary>
			/// System is energy saving. System has been powered off but is responsive to user input.
			/// </summary>
			POWER_STATE_OFF = 0x00020000,
			/// <summary>
			/// BATTERY CRITICAL state. Requests that the system enter a low power state prior to shutting down.
			/// </summary>
			POWER_STATE_CRITICAL = 0x00040000,
			/// <summary>
			/// System is in boot state. 
			/// 
			/// Note: This flag must not be used in a call to SetSystemPowerState, otherwise SetSystemPowerState returns ERROR_INVALID_PARAMETER.
			/// </summary>
			POWER_STATE_BOOT = 0x00080000,
			/// <summary>
			/// Screen is turned off and the system is to consider itself in a suspended state. System is ready to user input but will transition to OFF state if no user input.
			/// </summary>
			POWER_STATE_IDLE = 0x00100000,
			/// <summary>
			/// System is suspended. This flag is required.
			/// </summary>
			POWER_STATE_SUSPEND = 0x00200000,
			/// <summary>
			/// System is in the unattended state
			/// </summary>
			POWER_STATE_UNATTENDED = 0x00400000,
			/// <summary>
			/// System is in reset state. 
			/// 
			/// Note: This flag must not be used in a call to SetSystemPowerState, otherwise SetSystemPowerState returns ERROR_INVALID_PARAMETER.
			/// </summary>
			POWER_STATE_RESET = 0x00800000,
			/// <summary>
			/// User idle state
			/// </summary>
			POWER_STATE_USERIDLE = 0x01000000,
			/// <summary>
			/// user suspended state (User is idle, and the system suspended the user data)
			/// </summary>
			POWER_STATE_PASSWORD = 0x10000000,
		}

		/// <summary>
		/// Requests power notifications.
		/// </summary>
		public enum PowerRequirement
		{
			/// <summary>
			/// Default behavior
			/// </summary>
			POWER_NAME = 0x00000001,
			/// <summary>
			/// Forces the specified device into the specified power state.
			/// </summary>
			POWER_FORCE = 0x00001000,
			/// <summary>
			/// Causes the system to trigger a kernel hardware exception and enter the debugger.
			/// </summary>
			POWER_DUMPDW = 0x00002000,
		}

		#region INTEROP

		[DllImport( "coredll.dll" ) ]
		private static extern IntPtr RequestPowerNotifications( 
			IntPtr hMsgQ,
			uint Flags );

		[DllImport( "coredll.dll" ) ]
		private static extern uint WaitForSingleObject( 
			IntPtr hHandle, 
			int wait );

		[DllImport( "coredll.dll" )]
		private static extern IntPtr CreateMsgQueue( 
			string name, 
			ref MsgQOptions options );

		[DllImport( "coredll.dll" )]
		private static extern bool ReadMsgQueue(
			IntPtr hMsgQ,
			byte[] lpBuffer,
			uint cbBufSize,
			ref uint lpNumRead,
			int dwTimeout,
			ref uint pdwFlags );

		[DllImport("coredll.dll", SetLastError=true)]
		private static extern int SetSystemPowerState(
			string psState,
			int StateFlags,
			int Options );

		/// <summary>
		/// Layout must match the native queue options structure; the bool marshals as a 4-byte
		/// BOOL.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct MsgQOptions
		{
			public uint dwSize;
			public uint dwFlags;
			public uint dwMaxMessages;
			public uint cbMaxMessage;
			public bool bReadAccess;
		}

		#endregion

		private object powerStateLock = new object( );
		private object poweredOnLock = new object( );
		private SYS_Power.powerStates powerState;
		private bool poweredOn;
		private IntPtr ptr = IntPtr.Zero;

		private bool powerThreadRunning;
		private Thread powerThreadHandle;
		private bool done = false;

		public PowerNotifications()
		{
			MsgQOptions qip = new MsgQOptions( );
			qip.dwFlags = 0;
			// Up to 20 queued messages of at most 10000 bytes; the read buffer in powerThread is
			// the same size.
			qip.dwMaxMessages = 20;
			qip.cbMaxMessage = 10000;
			qip.bReadAccess = true;
			qip.dwSize = (uint) Marshal.SizeOf(qip);

			ptr = CreateMsgQueue( "Test", ref qip );
			// 0xFFFFFFFF requests every type of power notification.
			RequestPowerNotifications( ptr, 0xFFFFFFFF );

			// Created here but not run until Start(); a stopped instance cannot be started again.
			powerThreadHandle = new Thread( powerThread );

			powerState = SYS_Power.powerStates.Unknown;
		}

		public SYS_Power.powerStates PowerState
		{
			get
			{
				SYS_Power.powerStates state;
				lock ( powerStateLock )
				{
					state = powerState;
				}
				return state;
			}
		}

		public bool PoweredOn
		{
			get
			{
				bool value;
				lock ( poweredOnLock )
				{
					value = poweredOn;
				}
				return value;
			}
			set
			{
				lock ( poweredOnLock )
				{
					poweredOn = value;
				}
			}
		}

		public void Start( )
		{
			powerThreadHandle.Start();
		}

		public void Stop( )
		{
			// done ends the loop within one 1 s wait, Abort breaks a blocked read, and the spin
			// lasts until the finally block clears powerThreadRunning.
			done = true;			// stop reading power messages
			powerThreadHandle.Abort( );
			while ( powerThreadRunning )
			{
				// empty
			}
			powerThreadHandle = null;
		}

		private void powerThread()
		{
			powerThreadRunning = true;
			try
			{

			byte[] buffer = new byte[10000];
			uint dwBytesRead = 0;
			uint dwFlags = 0;
			uint timeMsg = 0;

				while ( !done )
				{
					// The 1 s timeout makes the loop recheck done at least once a second; 0 means
					// the queue is signalled and holds a message.
					timeMsg = WaitForSingleObject( ptr, 1000 );
					if ( timeMsg == 0 )
					{
						try
						{
						// The read cannot block, because the wait has just signalled; offset 4
						// skips the message word to the state flags of the broadcast.
						ReadMsgQueue( ptr, buffer, (uint) buffer.Length, ref dwBytesRead, -1, ref dwFlags );
						uint value = ConvertByteArray( buffer, 4 );
						lock ( powerStateLock )
						{
							// Flags are matched as a whole value: a combination of state bits
							// falls to default (Unknown), and 0 keeps the previous state.
							switch ( value )
							{
								case (uint)PowerStateForce.POWER_STATE_ON:
									powerState = SYS_Power.powerStates.Power_On;
									break;
								case (uint)PowerStateForce.POWER_STATE_OFF:
									powerState = SYS_Power.powerStates.Power_Off;
									break;
								case (uint)PowerStateForce.POWER_STATE_CRITICAL:
									powerState = SYS_Power.powerStates.Power_Critical;
									break;
								case (uint)PowerStateForce.POWER_STATE_BOOT:
									powerState = SYS_Power.powerStates.Power_Boot;
									break;
								case (uint)PowerStateForce.POWER_STATE_IDLE:
									powerState = SYS_Power.powerStates.Power_Idle;
									break;
								case (uint)PowerStateForce.POWER_STATE_UNATTENDED:
									// The unattended notification stops comms and requests
									// turn-off but leaves powerState unchanged.
									if (COM_Comms.instance().CommsChannel != null)
										COM_Comms.instance().CommsChannel.setMode(UNITS_COMMS_State.stopComms);
									MainForm.DeviceTurnOffRequest = true;
									// Suspend is forced again until one call plus the 1 s sleep
									// spans at least 5 s of clock time, taken as a sign the device
									// really slept. This runs while holding powerStateLock, so
									// PowerState readers wait.
									if (SYS_Config.Model_PDA == (int)SYS_Config.Model_PDA_Types.MOTOROLA65 &&
										SYS_Config.ComsMethod != SYS_Config.ComsMethodTypes.WIFI)
									{
										DateTime start;
										DateTime end;
										do
										{
											start = DateTime.Now;
											SetSystemPowerState(null, (int)PowerStateForce.POWER_STATE_SUSPEND, (int)PowerRequirement.POWER_FORCE);
											Thread.Sleep(1000);
											end = DateTime.Now;
										} while (end.Ticks - start.Ticks < 5 * TimeSpan.TicksPerSecond);
									}
									break;
								case (uint)PowerStateForce.POWER_STATE_SUSPEND:
									powerState = SYS_Power.powerStates.Power_Suspend;
									// A suspend that follows a turn-off request marks the device
									// as powered on again.
									if (MainForm.DeviceTurnOffRequest)
									{
										PoweredOn = true;
									}
									break;
								case (uint)PowerStateForce.POWER_STATE_RESET:
									powerState = SYS_Power.powerStates.Power_Reset;
									break;
								case 0:
									break;
								default:
									powerState = SYS_Power.powerStates.Unknown;
									break;
							}
						}
						}
						catch ( Exception )
						{
							SYS_Data.Debug.DetectedErrors++;	// a message that fails to be handled does not end the power monitoring; an abort still does
						}
					}
				}
			}
			catch
			{
				// empty
			}
			finally
			{
				powerThreadRunning = false;
			}
		}
		/// <summary>
		/// Little-endian: bytes 00 00 20 00 give 0x20 × 65536 = 0x00200000, POWER_STATE_SUSPEND.
		/// </summary>
		private uint ConvertByteArray ( byte[] array, int offset )
		{
			uint value = 0;

			value += array[offset];
			value += (uint) ( array[offset + 1] * 256 );
			value += (uint) ( array[offset + 2] * 65536 );
			value += (uint) ( array[offset + 3] * 16777216 );
			return value;
		}
	}
}
