/*
 * Holds dyno state shared through SYS_Data.DState: controller speed, hands-free and brake states,
 * shootout settings, bed position and the comms box timestamp.
 */
namespace CommandModule
{   
    class SYS_DynoState
    {
        public enum brakeStates{ Active, Requested };
        public enum handsfreeStates{ AccelerateToStartSpeed, OpenThrottle, RampingUp, RampingDown, CloseThrottle, SlowToStartSpeed};
        public enum OutOfRangeStates{ Unknown, Below, Within, Above };

        public SYS_Unit PIT_ControllerSpeed;
        public handsfreeStates PIT_HandsfreeState;
        private brakeStates pit_BrakeState;
        public brakeStates PIT_BrakeState
        {
            get
            {
                return pit_BrakeState;
            }
            set
            {
                // Assigning the same value leaves PIT_BrakeState_Changed as it is, and a different
                // value sets it to true. Nothing in this class clears it.
                if (pit_BrakeState != value)
                {
                    PIT_BrakeState_Changed = true;
                }
                pit_BrakeState = value;
            }
        }

        public bool PIT_BrakeState_Changed;

        public SYS_Unit PC_RampRate;
        public SYS_PCShootoutMode PC_ShootoutMode;
        public TRANSMISSIONS PC_TransmissionType;
        public double PC_TargetPosition;

        public OutOfRangeStates BED_CurrentPosition_OutOfRange;
        public double BED_CurrentPosition;
        public double BED_RequestedPosition;

        /// <summary>
        /// PacketWriter splits this value into TSL (value % 256) and TSH (value / 256), so 300
        /// gives 44 and 1.
        /// </summary>
        public ushort COMSBOX_Timestamp;

        public SYS_DynoState()
        {
            SYS_DynoState_Init();
            PIT_HandsfreeState = handsfreeStates.AccelerateToStartSpeed;
            // Sets the backing field directly, so construction does not raise
            // PIT_BrakeState_Changed.
            pit_BrakeState = brakeStates.Requested;
            PC_ShootoutMode = SYS_PCShootoutMode.Unknown;
            PC_TransmissionType = TRANSMISSIONS.Unknown;
            PC_TargetPosition = 0.0;

            BED_CurrentPosition_OutOfRange = OutOfRangeStates.Unknown;
            BED_CurrentPosition = 0.0;
            BED_RequestedPosition = 0.0;

            COMSBOX_Timestamp = 0;
        }
        /// <summary>
        /// The constructor calls this first, and it can be called again to rebuild the speed and
        /// ramp-rate units without touching the other fields. Controller speed is limited to 0 to
        /// 9999 with no decimals, and the ramp rate starts at 80.
        /// </summary>
        public void SYS_DynoState_Init()
        {
           
            PIT_ControllerSpeed = new SYS_Unit(UNITS_TYPE.revsps, SYS_Config.SpeedUnits, 0.0, 0, 9999, 0, SYS_Config.SpeedFineSmallInc, SYS_Config.SpeedFineLargeInc, SYS_Config.SpeedCoarseSmallInc, SYS_Config.SpeedCoarseLargeInc, SYS_Config.SpeedResolution);
            PC_RampRate = new SYS_Unit(UNITS_TYPE.revsps, UNITS_TYPE.rampratekph, 80, 0, SYS_Config.RampRateMax, SYS_Config.RampRateMin, SYS_Config.RampRateSmallInc, SYS_Config.RampRateLargeInc, SYS_Config.RampRateSmallInc, SYS_Config.RampRateLargeInc, RESOLUTION_TYPE.fine);
        }
    }
}
