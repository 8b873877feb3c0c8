/*
 * Holds the requested mode, speed, ramp rate, load and balance as SYS_Unit values, with limits and
 * step sizes taken from SYS_Config.
 */
namespace CommandModule
{
    class SYS_CommandModuleState
    {
        public SYS_ModeUnit requestedMode;
        public SYS_Unit requestedSpeed;
        public SYS_Unit requestedRampRate;
        public SYS_Unit requestedLoad;
        public SYS_Unit requestedBalance;

        public SYS_CommandModuleState()
        {
            requestedMode = new SYS_ModeUnit(UNITS_Mode.load);
            SYS_CommandModuleState_Init();
        }

        /// <summary>
        /// Can be called again to reset every request to its default. It reads SYS_Data.DState, so
        /// the dyno state must already exist, as in the SYS_Data constructor, which creates DState
        /// before CMS.
        /// </summary>
        public void SYS_CommandModuleState_Init()
        {
            requestedMode = new SYS_ModeUnit(UNITS_Mode.load);

            double initialValue = 100.0;
            int precision = 1;

            // With the controller speed in rpm, the requested speed starts at 1000 with no
            // decimals. Otherwise it starts at 100.0 with one decimal.
            if (SYS_Data.DState.PIT_ControllerSpeed.WorkingUnits == UNITS_TYPE.rpm)
            {
                initialValue = 1000.0;
                precision = 0;
            }

            requestedSpeed = new SYS_Unit(UNITS_TYPE.revsps, SYS_Config.SpeedUnits, initialValue, precision, SYS_Config.SpeedMax, SYS_Config.SpeedMin, SYS_Config.SpeedFineSmallInc, SYS_Config.SpeedFineLargeInc, SYS_Config.SpeedCoarseSmallInc, SYS_Config.SpeedCoarseLargeInc, SYS_Config.SpeedResolution);
            // Uses the same defaults as SYS_DynoState.PC_RampRate. SYS_Data.getCurrentRampRate
            // returns this value in Normal or Unknown shootout mode and PC_RampRate otherwise.
            requestedRampRate = new SYS_Unit(UNITS_TYPE.revsps, UNITS_TYPE.rampratekph, 80, 0, SYS_Config.RampRateMax, SYS_Config.RampRateMin, SYS_Config.RampRateSmallInc, SYS_Config.RampRateLargeInc, SYS_Config.RampRateSmallInc, SYS_Config.RampRateLargeInc, RESOLUTION_TYPE.fine);
            requestedLoad = new SYS_Unit(UNITS_TYPE.percent, UNITS_TYPE.percent, 0, 1, SYS_Config.LoadMax, SYS_Config.LoadMin, SYS_Config.LoadFineSmallInc, SYS_Config.LoadFineLargeInc, SYS_Config.LoadCoarseSmallInc, SYS_Config.LoadCoarseLargeInc, SYS_Config.LoadResolution);
            requestedBalance = new SYS_Unit(UNITS_TYPE.revsps, UNITS_TYPE.kph, 0, 1, SYS_Config.BalanceSpeedMax, SYS_Config.BalanceSpeedMin, SYS_Config.BalanceSpeedSmallInc, SYS_Config.BalanceSpeedLargeInc, SYS_Config.BalanceSpeedSmallInc, SYS_Config.BalanceSpeedLargeInc, RESOLUTION_TYPE.fine);
        }
    }
}
