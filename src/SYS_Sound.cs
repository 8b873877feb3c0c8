/*
 * Plays a named sound file from the configured sounds folder through PlaySoundW in the platform's
 * coredll.dll, but only when SYS_Config allows sounds.
 */
using System;
using System.Runtime.InteropServices;

namespace CommandModule
{
	public class Sound
	{
		[DllImport("coredll.dll", EntryPoint = "PlaySoundW", SetLastError = true)]
		static extern bool PlaySound(string szSound, IntPtr hMod, PlaySoundFlags flags);

		/// <summary>
		/// These fields hold bare file names; Play prepends SoundsFullPath to each one before
		/// playing it.
		/// </summary>
		public static string WAV_Startup			= "Startup.wav";
		public static string WAV_KeyPress1			= "KeyPress1.wav";
		public static string WAV_Ping				= "Ping.wav";
		public static string WAV_ReplyPing			= "ReplyPing.wav";
		public static string WAV_SnapShot			= "SnapShot.wav";
        public static string WAV_SmallBeep          = "SmallBeep.wav";

		public static void Play( string strFileName, PlaySoundFlags soundFlags ) 
		{
			if ( SYS_Config.AllowSounds )
			{
				// Use the application directory
				strFileName = SYS_Config.SoundsFullPath + strFileName;

				PlaySound(strFileName, IntPtr.Zero, soundFlags); 
			}
		}

	}
}
