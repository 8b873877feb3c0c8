/*
 * Declares coredll.dll imports for setting a named device's power state and for requesting device
 * power notifications, using SYS_Power.powerDeviceStates.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace CommandModule
{
	class PowerControl
	{
		[DllImport("coredll.dll")]
		static extern Int32 SetDevicePower(string Device, Int32 flags, SYS_Power.powerDeviceStates state);
		[DllImport("coredll.dll")]
		static extern Int32 DevicePowerNotify(string device, SYS_Power.powerDeviceStates state, Int32 flags);
	}
}
