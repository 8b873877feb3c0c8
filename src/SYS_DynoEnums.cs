namespace CommandModule
{
    // Shootout mode reported by the PC (PacketParser.checkPCShootoutStatus); Unknown until the PC reports it.
    public enum SYS_PCShootoutMode { Unknown, Normal, StandardShootoutActive, AccreditedShootoutActive };

    // Transmission type of the vehicle on the bed, in the order of the PC's set-config bed mode codes 0x00..0x07.
    public enum TRANSMISSIONS { Unknown, Standard_2WD, Locked_4WD, CenterDiff_4WD, CenterViscous_4WD, ComputerDogClutch_4WD, TractionStability1_4WD, FrontViscous_4WD };
}
