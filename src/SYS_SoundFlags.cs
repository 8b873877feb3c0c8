using System;

namespace CommandModule
{
	// PlaySound flags of the Windows API
	[Flags]
	public enum PlaySoundFlags
	{
		SND_ASYNC		= 0x00000001,
		SND_FILENAME	= 0x00020000
	}
}
