namespace CommandModule
{
	// -----------------------------------------------------------------------------
	// This module holds all the shared data structures of the data current page state of the dyno.
	// The simplest and most secure way to share data between the FSM and the rest of the world is through the
	// use of a blackboard, in this file we specify all of the blackboards of data used to maintain follower functions.
	// -----------------------------------------------------------------------------
	class SYS_Data
	{
        public static SYS_Debug Debug;
        public static SYS_DynoState DState;
		public static SYS_CommandModuleState CMS;

        /// <summary>
        /// DState must be created before CMS, because the SYS_CommandModuleState constructor reads
        /// SYS_Data.DState.PIT_ControllerSpeed.
        /// </summary>
        public SYS_Data(SYS_Display DSP)
        {
            Debug = new SYS_Debug();
            DState = new SYS_DynoState();
            CMS = new SYS_CommandModuleState();
        }


		/// <summary>
		/// Returns the locally requested ramp rate in Normal or Unknown shootout mode. In any other
		/// mode it returns the rate held in PC_RampRate.
		/// </summary>
		public static SYS_Unit getCurrentRampRate()
		{
			if (SYS_Data.DState.PC_ShootoutMode == SYS_PCShootoutMode.Normal || SYS_Data.DState.PC_ShootoutMode == SYS_PCShootoutMode.Unknown)
			{
				return CMS.requestedRampRate;
			}
			else
			{
				return SYS_Data.DState.PC_RampRate;
			}

		}

	}
}
