/*
 * Keeps counters and timing values for diagnostics, so one reset returns them all to their
 * starting values.
 */
using System;

namespace CommandModule
{
	// ---------------------------------------------------------------------------
	// This module holds the debug data which can be modified by display to prevent reset from occuring on access.
	// ---------------------------------------------------------------------------
	class SYS_Debug
	{
		public long IncomingBytes;
		public long OutGoingBytes;
		public long IncomingPkts;
		public long OutGoingPkts;
        public int LastTickCount = Environment.TickCount; 
        public int LastDiff;
        public int MaxDiff;
        public int MinDiff;
		private long detectedErrors;
        public int sendTimeoutCounter;
        public const int kSendTimeoutValue = 5000;
        public const int kNumInfo = 7; 

		public long DetectedErrors
		{
			get
			{
				return detectedErrors;
			}
			set
			{
				// The current value is checked, not the new one. Once the count has reached
				// 100000, the next assignment stores 0 instead of the value given.
				if (detectedErrors < 100000)
				{
					detectedErrors = value;
				}
				else
				{
					detectedErrors = 0;
				}
			}
		}

        public SYS_Debug()
        {
            SYS_Debug_Reset();
        }

        public void SYS_Debug_Reset()
        {
			IncomingBytes = 0;
			OutGoingBytes = 0;
			IncomingPkts = 0;
			OutGoingPkts = 0;
			DetectedErrors = 0;
			LastDiff = 0; 
			// Starting at int.MaxValue lets the first measured difference become the minimum.
			MinDiff = int.MaxValue;
			MaxDiff = 0;
            sendTimeoutCounter = 0;
        }

	}
}
