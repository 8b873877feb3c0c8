namespace CommandModule
{
    // Speed control: road speed of the rollers or engine speed (rpm)
    public enum SPEED_CONTROL_TYPE { road, engine, unknown };

    // PIT fan control, in the order Config Setup01 cycles through it
    public enum FAN_CONTROL_TYPE { STATE_off, STATE_auto, STATE_on, STATE_PC };
}
