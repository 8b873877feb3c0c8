/*
 * Puts the device into a power state through the Windows CE SetSystemPowerState call, passing no
 * state name so the flag value alone picks the state, with POWER_FORCE set.
 */
#region --- USING ---
using System.Runtime.InteropServices;
using Microsoft.WindowsMobile.Status;

#endregion

namespace CommandModule
{
	// SYSTEM/POWER
	class SYS_System
	{
		#region --- VARIABLES ---
		private const int POWER_FORCE = 0x00001000;
		#endregion

		#region --- FUNCTIONS ---
		[DllImport("coredll.dll")]
		private static extern int SetSystemPowerState(string psState, int StateFlags, int Options);

		public static void setPowerState(PowerStates state)
		{
			SetSystemPowerState(null, (int)state, POWER_FORCE);
		}

		// ENUM
		public enum PowerStates : int
		{
			POWER_STATE_ON		= 0x00010000,
			POWER_STATE_OFF		= 0x00020000,
			POWER_STATE_SUSPEND	= 0x00200000
		}
		#endregion
	}
}
