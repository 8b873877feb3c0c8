using System;

namespace CommandModule
{
    /// <summary>
    /// This class takes a received packet, interprets its content, and acts upon the received data 
    /// by changing information on the COMMAND Module.
    /// </summary>
    class PacketParser
    {
        /// <summary>
        /// Raw readings persist between packets and calculatedPitSpeed always uses the latest of
        /// each. A sensor that stops reporting keeps its last value until zeroSpeed clears it.
        /// </summary>
        private static ushort RAW_Speed_Master = 0;
        private static ushort RAW_Speed_Slave = 0;
        private static ushort RAW_BedMode_Old = 0;
        /// <summary>
        /// Holds the low word of the roller diameter between the two 0xcf set packets.
        /// </summary>
        private static ushort tempRollerDiameter = 0;
        /// <summary>
        /// Holds the low three address bytes between the two Bluetooth write packets.
        /// </summary>
        private static string temp_BluetoothAddress = "";

        private static int startTime = System.Environment.TickCount;
        private static bool handledPacket = false;

        /// <summary>
        /// This method should be called by any other classes when they find it necessary to 
        /// zero the engine speed for any reason.
        /// </summary>
        public static void zeroSpeed()
        {
            // The raw values are cleared as well, otherwise the next packet's calculatedPitSpeed
            // would bring back the old speed.
            RAW_Speed_Master = 0;
            RAW_Speed_Slave = 0;

            SYS_Data.DState.PIT_ControllerSpeed.BaseValue = 0;
            SYS_Data.DState.PIT_HandsfreeState = SYS_DynoState.handsfreeStates.SlowToStartSpeed;
        }

        /// <summary>
        /// Checks for any incoming packet that contins PIT's master speed sensor reading.
        /// </summary>
        /// <param name="packet">Received packet</param>
        private static void checkForRawSpeedMaster(CanPacket packet)
        {
            if (!handledPacket)
            {
                // Payload[2] is the low byte and Payload[3] the high byte, so 0x40 and 0x1F give
                // 0x1F40 = 8000.
                if ((packet.ID & 0xf0) == 0x20
                    && packet.CMD == 0x0f
                    && packet.Payload[0] == 0x0a)
                {
                    // Combine HEX value from 2 returned bytes
                    RAW_Speed_Master = (ushort)((packet.Payload[3] << 8) + packet.Payload[2]);

                    handledPacket = true;
                }
            }
        }

        /// <summary>
        /// Checks for any incoming packet that contins PIT's slave speed sensor reading.
        /// </summary>
        /// <param name="packet">Received packet</param>
        private static void checkForRawSpeedSlave(CanPacket packet)
        {
            if (!handledPacket)
            {
                if ((packet.ID & 0xf0) == 0x70
                    && packet.CMD == 0x0f
                    && packet.Payload[0] == 0x5b)
                {
                    // Combine HEX value from 2 returned bytes
                    RAW_Speed_Slave = (ushort)((packet.Payload[3] << 8) + packet.Payload[2]);

                    handledPacket = true;
                }
            }
        }

        /// <summary>
        /// Calculate the tachometer speed using averaging of the 2 sensor ignition inputs.  If any sensor 
        /// reading is below the minimum readable level, that single value will be used.  If both are too low, 
        /// a zero value will be used.  This method should be called after the checkForRawSpeedMaster and 
        /// checkForRawSpeedSlave have returned.
        /// </summary>
        /// <param name="packet">Received packet</param>
        private static void calculatedPitSpeed(CanPacket packet)
        {
            // A speed of 500 gives a base value of 500 × 0.002 = 1.0, divided by GearRatio, so 0.5
            // at a ratio of 2. A GearRatio of 0 gives Infinity or NaN rather than an exception.
            ushort tachometerSpeed;

            // A reading below 160 counts as unusable. Two usable readings are averaged, a single
            // usable one is taken alone, and none gives 0.
            if (RAW_Speed_Master >= 160)
            {
                if (RAW_Speed_Slave >= 160)
                {
                    // The sum is formed in int, so two large readings cannot overflow before
                    // halving. 400 and 600 give 500.
                    tachometerSpeed = (ushort)((RAW_Speed_Master + RAW_Speed_Slave) / 2);
                }
                else
                {
                    tachometerSpeed = RAW_Speed_Master;
                }
            }
            else if (RAW_Speed_Slave >= 160)
            {
                tachometerSpeed = RAW_Speed_Slave;
            }
            else
            {
                tachometerSpeed = 0;
            }

            // Tachometer units = 2 [mS]
            SYS_Data.DState.PIT_ControllerSpeed.BaseValue = (tachometerSpeed * 0.002)/ SYS_Config.GearRatio;
        }

        /// <summary>
        /// This method sets the loss-of-comms timer if we have established comms with 
        /// the machine's master control unit.  This packet captures the engine brake state of the 
        /// machine's master control unit.  The machine timeout timer will also be re-set no matter 
        /// what the brake state is at.  However no action is taken if the brake state is 
        /// somehow set to "unknown". 
        /// </summary>
        /// <param name="packet">Received packet</param>
        private static void checkPitMasterIsController(CanPacket packet)
        {
            if (!handledPacket)
            {
                // Any packet from the controller's ID nibble refreshes the timeout, whatever its
                // command. Only the 0x1a status sets handledPacket.
                if (SYS_Config.MasterIsController
                    && (packet.ID & 0xf0) == 0x20 )
                {
                    // Servicing the timer resets timeout timer, signifying comms link has not been lost. 
                    COM_Comms.DeviceTimer_PitController = 8;

                    if (packet.CMD == 0x0f
                    && packet.Payload[0] == 0x1a)
                    {
                        // Combine HEX value from 2 returned bytes
                        ushort returnedValue = (ushort)((packet.Payload[3] << 8) + packet.Payload[2]);

                        handledPacket = true;
                        // Only bit 0x200 of the 16-bit value is read: set means Active, clear
                        // means Requested.
                        if ((returnedValue & 0x200) == 0x200)
                        {
                            SYS_Data.DState.PIT_BrakeState = SYS_DynoState.brakeStates.Active;
                        }
                        else
                        {
                            SYS_Data.DState.PIT_BrakeState = SYS_DynoState.brakeStates.Requested;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method sets the loss-of-comms timer if we have established comms with 
        /// the machine's slave control unit.  This packet captures the engine brake state of the 
        /// machine's slave control unit.  The machine timeout timer will also be re-set no matter 
        /// what the brake state is at.  However no action is taken if the brake state is 
        /// somehow set to "unknown". 
        /// </summary>
        /// <param name="packet">Received packet</param>
        private static void checkPitSlaveIsController(CanPacket packet)
        {
            if (!handledPacket)
            {
                // MasterIsController decides which of this method and checkPitMasterIsController
                // can act, so exactly one of them does.
                if (!SYS_Config.MasterIsController
                    && (packet.ID & 0xf0) == 0x70 )
                {
                    // Servicing the timer resets timeout timer, signifying comms link has not been lost. 
                    COM_Comms.DeviceTimer_PitController = 8;

                    if (packet.CMD == 0x0f
                    && packet.Payload[0] == 0x56)
                    {
                        // Combine HEX value from 2 returned bytes
                        ushort returnedValue = (ushort)((packet.Payload[3] << 8) + packet.Payload[2]);

                        handledPacket = true;
                        if ((returnedValue & 0x200) == 0x200)
                        {
                            SYS_Data.DState.PIT_BrakeState = SYS_DynoState.brakeStates.Active;
                        }
                        else
                        {
                            SYS_Data.DState.PIT_BrakeState = SYS_DynoState.brakeStates.Requested;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Checks for request to set PIT controller HFR status.  
        /// </summary>
        /// <param name="packet">Received packet</param>
        private static void checkPitHfrStatus(CanPacket packet)
        {
            if (!handledPacket)
            {
                // PDA to PC and ECU to PC communications
                if ((packet.ID & 0x0f) == 0x0f)
                {
                    // Only the unit selected by MasterIsController may change the handsfree state.
                    if ((((packet.ID & 0xf0) == 0x20) && SYS_Config.MasterIsController)
                        || (((packet.ID & 0xf0) == 0x70) && !SYS_Config.MasterIsController))
                    {
                        if (packet.CMD == Can_CMD_Defs.CAN_CMD_HFR_STATE)
                        {
                            // An unlisted state byte leaves handledPacket false, so later checks
                            // may still claim the packet.
                            switch (packet.Payload[0])
                            {
                                case 0xa0:
                                    handledPacket = true;
                                    SYS_Data.DState.PIT_HandsfreeState = SYS_DynoState.handsfreeStates.AccelerateToStartSpeed;
                                    break;

                                case 0xa1:
                                    handledPacket = true;
                                    SYS_Data.DState.PIT_HandsfreeState = SYS_DynoState.handsfreeStates.OpenThrottle;
                                    break;

                                case 0xa2:
                                    handledPacket = true;
                                    SYS_Data.DState.PIT_HandsfreeState = SYS_DynoState.handsfreeStates.RampingUp;
                                    break;

                                case 0xa3:
                                    handledPacket = true;
                                    SYS_Data.DState.PIT_HandsfreeState = SYS_DynoState.handsfreeStates.RampingDown;
                                    break;

                                case 0xa4:
                                    handledPacket = true;
                                    SYS_Data.DState.PIT_HandsfreeState = SYS_DynoState.handsfreeStates.CloseThrottle;
                                    break;

                                case 0xa5:
                                    handledPacket = true;
                                    SYS_Data.DState.PIT_HandsfreeState = SYS_DynoState.handsfreeStates.SlowToStartSpeed;
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method retrieves the Power Curve Shootout mode state from the PAC.  This function is overwriting 
        /// the attained shootout mode.  For now, this is ok.  Later it may be desirable to place a check in place 
        /// to ensure that the PDA is actually in a shootout state, prior to allowing writing to the shootout state 
        /// variable.  This should not be a problem for now, since the only time this state variable is modifed is 
        /// through this function.  Typically the modifier causes the shootout mode to increment, moving the state from 
        /// normal to shotout, but the shootout mode does not move downwards in a predictable manner.  In other words, 
        /// when the PDA is put into THROTTLE_OPEN_ACTIVE, the modifier was incrementing the shootout mode, possibly to 
        /// 5.  But when trying to decrement the shootout back to normal, there is no way to determine in which state 
        /// the PAC exited the THROTTLE_OPEN_ACTIVE, so there isn't a way to properly set the shootout state.  Thus, 
        /// the PAC must be queried directly, to retrieve its exact shootout mode.
        /// </summary>
        /// <param name="packet">Received packet</param>
        private static void checkPCShootoutStatus(CanPacket packet)
        {
            if (!handledPacket)
            {
                if (packet.ID == 0x0f
                    && packet.CMD == 0x25)
                {
                    // The packet is claimed and the PC timer refreshed even for an unlisted mode
                    // byte, which leaves PC_ShootoutMode unchanged.
                    handledPacket = true;

                    // Servicing the timer resets timeout timer, signifying comms link has not been lost.
                    COM_Comms.DeviceTimer_PC = 8;

                    switch (packet.Payload[0])
                    {
                        // None shootout section
                        case 0x10:
                            SYS_Data.DState.PC_ShootoutMode = SYS_PCShootoutMode.Normal;
                            break;

                        // Standard shootout section
                        case 0x11:
                            SYS_Data.DState.PC_ShootoutMode = SYS_PCShootoutMode.StandardShootoutActive;
                            break;

                        // Accredited shootout section
                        case 0x12:
                            SYS_Data.DState.PC_ShootoutMode = SYS_PCShootoutMode.AccreditedShootoutActive;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Method checks for PAC speed units command, for master units.  In some instances, the  
        /// cached unit properties never get initialized, so this is a way for the PAC to inform this 
        /// software of its proper cached units.
        /// </summary>
        /// <param name="packet">Received packet</param>
        private static void checkPCUnitCommand(CanPacket packet)
        {
            // With engine speed control this branch runs for every packet, ignores handledPacket
            // and never claims anything. It forces rpm units whenever requestedSpeed is in other
            // units.
            if (SYS_Config.SpeedControl == SPEED_CONTROL_TYPE.engine)
            {
                if (SYS_Data.CMS.requestedSpeed.CoreUnits != UNITS_TYPE.rpm)
                {
                    // The rpm limits are copied into the active ones first, because the SetUnits
                    // call below is passed SpeedMin and SpeedMax.
                    SYS_Config.SpeedMax = SYS_Config.SpeedMax_rpm;
                    SYS_Config.SpeedMin = SYS_Config.SpeedMin_rpm;
                    SYS_Config.SpeedFineLargeInc = SYS_Config.SpeedFineLargeInc_rpm;
                    SYS_Config.SpeedFineSmallInc = SYS_Config.SpeedFineSmallInc_rpm;
                    SYS_Config.SpeedCoarseLargeInc = SYS_Config.SpeedCoarseLargeInc_rpm;
                    SYS_Config.SpeedCoarseSmallInc = SYS_Config.SpeedCoarseSmallInc_rpm;

                    SYS_Data.CMS.requestedSpeed.DecimalPlaces = 0;
                    SYS_Data.CMS.requestedSpeed.SetUnits(UNITS_TYPE.rpm,
                                                            SYS_Config.SpeedMin,
                                                            SYS_Config.SpeedMax,
                                                            SYS_Config.SpeedFineSmallInc_rpm,
                                                            SYS_Config.SpeedFineLargeInc_rpm,
                                                            SYS_Config.SpeedCoarseSmallInc_rpm,
                                                            SYS_Config.SpeedCoarseLargeInc_rpm);
                }
            }
            else
            {
                if (!handledPacket)
                {
                    if (packet.ID == 0x0f
                        && packet.CMD == 0x6f
                        && packet.Payload[0] == 0x60
                        && packet.Payload[2] == 0x01)
                    {
                        // Payload[3] selects kph, mph or rpm. kph and mph get one decimal place
                        // and rpm none, and DecimalPlaces is set before the global change. A unit
                        // already in force causes no change.
                        switch (packet.Payload[3])
                        {
                            case 0x01:
                                handledPacket = true;
                                if (SYS_Config.SpeedUnits != UNITS_TYPE.kph)
                                {
                                    SYS_Data.CMS.requestedSpeed.DecimalPlaces = 1;
                                    SYS_Config.SpeedUnitsGlobalChange(UNITS_TYPE.kph);
                                }
                                break;

                            case 0x02:
                                handledPacket = true;
                                if (SYS_Config.SpeedUnits != UNITS_TYPE.mph)
                                {
                                    SYS_Data.CMS.requestedSpeed.DecimalPlaces = 1;
                                    SYS_Config.SpeedUnitsGlobalChange(UNITS_TYPE.mph);
                                }
                                break;

                            case 0x03:
                                handledPacket = true;
                                if (SYS_Config.SpeedUnits != UNITS_TYPE.rpm)
                                {
                                    SYS_Data.CMS.requestedSpeed.DecimalPlaces = 0;
                                    SYS_Config.SpeedUnitsGlobalChange(UNITS_TYPE.rpm);
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks for a packet to set a configurable options on the PDA box.
        /// </summary>
        /// <param name="packet">Received packet</param>
        /// <param name="writer">Object that allows writing of packets to device being communicated with.</param>
        private static void checkSetConfig(CanPacket packet, IPacketWriter writer)
        {
            if (!handledPacket)
            {
                // Set and get requests are accepted only from IDs whose low nibble is 0x0f or
                // 0x04.
                if ((packet.ID & 0x0f) == 0x0f || (packet.ID & 0x0f) == 0x04)
                {
                    if (packet.CMD == Can_CMD_Defs.CAN_CMD_USER_VALUE)
                    {
                        switch (packet.Payload[0])
                        {
                            case 0x05:
                                handledPacket = true;
                                ushort newBedMode = (ushort)(packet.Payload[2] + (packet.Payload[3]<<8));
                                // Settings apply only when the 16-bit value differs from the last
                                // one, so repeats do nothing. The stored value starts at 0, so a
                                // first value of 0 is ignored.
                                if (RAW_BedMode_Old != newBedMode)
                                {
                                    RAW_BedMode_Old = newBedMode;
                                    // Bit 0 sets In4wdMode, bit 1 MasterIsController and bit 2
                                    // IsA4wdBed. Changing MasterIsController also changes which ID
                                    // nibble the controller checks accept.
                                    if ((RAW_BedMode_Old & 0x01) == 0x01)
                                    {
                                        SYS_Config.In4wdMode = true;
                                    }
                                    else
                                    {
                                        SYS_Config.In4wdMode = false;
                                    }
                                    if ((RAW_BedMode_Old & 0x02) == 0x02)
                                    {
                                        SYS_Config.MasterIsController = true;
                                    }
                                    else
                                    {
                                        SYS_Config.MasterIsController = false;
                                    }
                                    if ((RAW_BedMode_Old & 0x04) == 0x04)
                                    {
                                        SYS_Config.IsA4wdBed = true;
                                    }
                                    else
                                    {
                                        SYS_Config.IsA4wdBed = false;
                                    }

                                    // Transmission type...
                                    switch (packet.Payload[3])
                                    {
                                        case 0x00:
                                            SYS_Data.DState.PC_TransmissionType = TRANSMISSIONS.Unknown;
                                            break;

                                        case 0x01:
                                            SYS_Data.DState.PC_TransmissionType = TRANSMISSIONS.Standard_2WD;
                                            break;

                                        case 0x02:
                                            SYS_Data.DState.PC_TransmissionType = TRANSMISSIONS.Locked_4WD;
                                            break;

                                        case 0x03:
                                            SYS_Data.DState.PC_TransmissionType = TRANSMISSIONS.CenterDiff_4WD;
                                            break;

                                        case 0x04:
                                            SYS_Data.DState.PC_TransmissionType = TRANSMISSIONS.CenterViscous_4WD;
                                            break;

                                        case 0x05:
                                            SYS_Data.DState.PC_TransmissionType = TRANSMISSIONS.ComputerDogClutch_4WD;
                                            break;

                                        case 0x06:
                                            SYS_Data.DState.PC_TransmissionType = TRANSMISSIONS.TractionStability1_4WD;
                                            break;

                                        case 0x07:
                                            SYS_Data.DState.PC_TransmissionType = TRANSMISSIONS.FrontViscous_4WD;
                                            break;
                                    }
                                }
                                break;

                            case 0xc8:
                                handledPacket = true;
                                // Unlisted model codes fall back to the same default entry that
                                // checkGetConfig reports as 3.
                                switch (packet.Payload[2])
                                {
                                    case 0x01:
                                        SYS_Config.Model_PDA = (int)SYS_Config.Model_PDA_Types.ARCHER_14803;
                                        break;

                                    case 0x02:
                                        SYS_Config.Model_PDA = (int)SYS_Config.Model_PDA_Types.IPAQ_112;
                                        break;

                                    case 0x03:
                                    default:
                                        SYS_Config.Model_PDA = (int)SYS_Config.Model_PDA_Types.DAPTECH_2240;
                                        break;
                                }
                                break;

                            case 0xc9:
                                handledPacket = true;
                                // The maximum is sent in tenths: 0x04 in Payload[3] and 0xB0 in
                                // Payload[2] give 1200, stored as 120.0.
                                double tempMaxKph = packet.Payload[3] * 256 + packet.Payload[2];
                                SYS_Config.SpeedMax_kph = tempMaxKph / 10.0;
                                // Setting the units to themselves and then calling
                                // SpeedUnitsGlobalChange reapplies the current units so the new
                                // maximum takes effect.
                                SYS_Config.SpeedUnits = SYS_Config.SpeedUnits;
                                SYS_Config.SpeedUnitsGlobalChange(SYS_Config.SpeedUnits);
                                break;

                            case 0xca:
                                handledPacket = true;
                                double tempMaxMph = packet.Payload[3] * 256 + packet.Payload[2];
                                SYS_Config.SpeedMax_mph = tempMaxMph / 10.0;
                                SYS_Config.SpeedUnits = SYS_Config.SpeedUnits;
                                SYS_Config.SpeedUnitsGlobalChange(SYS_Config.SpeedUnits);
                                break;

                            case 0xcb:
                                handledPacket = true;
                                double tempMaxRpm = packet.Payload[3] * 256 + packet.Payload[2];
                                SYS_Config.SpeedMax_rpm = tempMaxRpm;
                                SYS_Config.SpeedUnits = SYS_Config.SpeedUnits;
                                SYS_Config.SpeedUnitsGlobalChange(SYS_Config.SpeedUnits);
                                break;

                            case 0xcc:
                                handledPacket = true;
                                ushort tempFeatLvl = (ushort)(packet.Payload[3] * 256 + packet.Payload[2]);
                                // The feature-level timer is reloaded on every such packet, even
                                // when the level is unchanged.
                                COM_Comms.DeviceTimer_FeatureLevel = 3600;
                                if (SYS_Config.FeatureLevel != tempFeatLvl)
                                {
                                    SYS_Config.ChangeFeatureLevel(tempFeatLvl);
                                }
                                break;
                            
                            case 0xcd:
                                handledPacket = true;
                                // Only 0x01 enables demo mode; any other value disables it.
                                if (packet.Payload[2] == 0x01)
                                {
                                    SYS_Config.DEMO_MODE = true;
                                }
                                else
                                {
                                    SYS_Config.DEMO_MODE = false;
                                }
                                break;

                            case 0xcf:
                                handledPacket = true;
                                // The diameter is a 32-bit count of hundred-thousandths sent as
                                // two words. Low 7 bits of Payload[1] equal to 0x01 mark the high
                                // word, and any other value marks the low word, which must arrive
                                // first. A low word of 34464 followed by a high word of 1 gives
                                // 100000, stored as 1.0.
                                ushort tempRollerDia = (ushort)((packet.Payload[3] << 8) + packet.Payload[2]);
                                // MSB or LSB
                                if ((packet.Payload[1] & 0x7f) == 0x01)
                                {
                                    SYS_Config.RollerDiameter = (uint)(tempRollerDia * 65536 + tempRollerDiameter)/100000.0;
                                }
                                else
                                {
                                    tempRollerDiameter = tempRollerDia;
                                }
                                break;

                            case 0xce:
                                handledPacket = true;
                                // The link is closed and then reopened with SYS_Config.ComsMethod
                                // as it stands at this moment.
                                COM_Comms.instance().close();
                                COM_Comms.instance().open(SYS_Config.ComsMethod);
                                break;

                            case 0xfe:
                                handledPacket = true;
                                // The configuration is saved before both state objects are
                                // reinitialised.
                                SYS_Config.save();
                                SYS_Data.DState.SYS_DynoState_Init();
                                SYS_Data.CMS.SYS_CommandModuleState_Init();
                                break;
                        }

                        // Respond with requested data if enabled
                        if ((packet.Payload[1] & 0x80) == 0x80)
                        {
                            CanPacket pktTMP = new CanPacket();
                            // A reply moves the sender's high nibble into the low nibble under
                            // 0x40, so 0x2F becomes 0x42.
                            pktTMP.ID = (byte)(0x40 + (packet.ID >> 4));
                            pktTMP.CMD = Can_CMD_Defs.CAN_CMD_USER_VALUE;
                            pktTMP.Payload[0] = packet.Payload[0];
                            // The echo clears bit 0x80 so it cannot itself ask for a reply. The
                            // received timestamps go back unchanged.
                            pktTMP.Payload[1] = (byte)(packet.Payload[1] & 0x7f);
                            pktTMP.Payload[2] = packet.Payload[2];
                            pktTMP.Payload[3] = packet.Payload[3];
                            pktTMP.TSL = packet.TSL;
                            pktTMP.TSH = packet.TSH;

                            writer.sendPacketNoTimestamp(pktTMP);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks for a packet to get a configurable options on the PDA box.
        /// </summary>
        /// <param name="packet">Received packet</param>
        /// <param name="writer">Object that allows writing of packets to device being communicated with.</param>
        private static void checkGetConfig(CanPacket packet, IPacketWriter writer)
        {
            if (!handledPacket)
            {
                if ((packet.ID & 0x0f) == 0x0f || (packet.ID & 0x0f) == 0x04)
                {
                    if (packet.CMD == 0x3f)
                    {
                        // need to send packet after switch
                        bool sendTheData = false;
                        // Data to send back to requestor
                        ushort theData = 0;

                        // Unlisted items stay unclaimed and get no reply.
                        switch (packet.Payload[0])
                        {
                            case 0xc8:
                                handledPacket = true;
                                switch (SYS_Config.Model_PDA)
                                {
                                    case (int)SYS_Config.Model_PDA_Types.ARCHER_14803:
                                        theData = 1;
                                        sendTheData = true;
                                        break;

                                    case (int)SYS_Config.Model_PDA_Types.IPAQ_112:
                                        theData = 2;
                                        sendTheData = true;
                                        break;

                                    case (int)SYS_Config.Model_PDA_Types.DAPTECH_2240:
                                    default:
                                        theData = 3;
                                        sendTheData = true;
                                        break;
                                }
                                break;

                            case 0xc9:
                                handledPacket = true;
                                // Sent in tenths and truncated, so 120.05 gives 1200. The value
                                // must stay below 6553.6 to fit 16 bits.
                                theData = (ushort)(SYS_Config.SpeedMax_kph * 10);
                                sendTheData = true;
                                break;

                            case 0xca:
                                handledPacket = true;
                                theData = (ushort)(SYS_Config.SpeedMax_mph * 10);
                                sendTheData = true;
                                break;

                            case 0xcb:
                                handledPacket = true;
                                theData = (ushort)(SYS_Config.SpeedMax_rpm);
                                sendTheData = true;
                                break;

                            case 0xcc:
                                handledPacket = true;
                                theData = SYS_Config.FeatureLevel;
                                sendTheData = true;
                                break;

                            case 0xcd:
                                handledPacket = true;
                                if (SYS_Config.DEMO_MODE)
                                {
                                    theData = 1;
                                }
                                else
                                {
                                    theData = 0;
                                }
                                sendTheData = true;
                                break;

                            case 0xcf:
                                handledPacket = true;
                                uint tempSysRollerDia = (uint)(SYS_Config.RollerDiameter * 100000.0);
                                // Low 7 bits of Payload[1] equal to 0 ask for the low word, and
                                // anything else asks for the high word. A diameter of 1.0 is
                                // 100000: high word 1, low word 34464.
                                theData = (ushort)(tempSysRollerDia/65536u);
                                if ((packet.Payload[1] & 0x7f) == 0x00)
                                {
                                    theData = (ushort)(tempSysRollerDia - theData * 65536);
                                }
                                sendTheData = true;
                                break;
                        }

                        // Send the requested packet data
                        if (sendTheData)
                        {
                            CanPacket newPkt = new CanPacket();
                            newPkt.ID = (byte)(0x40 + (packet.ID >> 4));
                            newPkt.CMD = 0x3f;
                            newPkt.Payload[0] = packet.Payload[0];
                            newPkt.Payload[1] = (byte)(packet.Payload[1] & 0x7f);
                            // Replies are little-endian, low byte in Payload[2] and high byte in
                            // Payload[3], the same layout the set path reads.
                            newPkt.Payload[2] = (byte)(theData % 256);
                            newPkt.Payload[3] = (byte)(theData / 256);

                            newPkt.TSL = packet.TSL;
                            newPkt.TSH = packet.TSH;

                            writer.sendPacketNoTimestamp(newPkt);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This packet captures the current distance measurement from either PAC or COMMAND Module.
        /// </summary>
        /// <param name="packet">Received packet</param>
        private static void checkBedLengthCurrentDistance(CanPacket packet)
        {
            if (!handledPacket)
            {
                if ((packet.ID & 0xf0) == 0x80)
                {
                    if ((packet.ID & 0x0f) == 0x04 || (packet.ID & 0x0f) == 0x0f)
                    {
                        if (packet.CMD == Can_CMD_Defs.CAN_CMD_GOTO_POSITION)
                        {
                            if (packet.Payload[0] == 0x32)
                            {
                                handledPacket = true;
                                // Servicing the timer resets timeout timer, signifying comms link has not been lost.
                                COM_Comms.DeviceTimer_BedCtrl = 8;
                                // A reading of 2500 gives 2.5. The position is stored even when it
                                // lies outside BedLength_Min..BedLength_Max, and OutOfRange
                                // records which side.
                                double newBedPos = (ushort)((packet.Payload[3] << 8) + packet.Payload[2]) / 1000.0;
                                SYS_Data.DState.BED_CurrentPosition = newBedPos;

                                // Check if current position within range
                                if (newBedPos < SYS_Config.BedLength_Min)
                                {
                                    SYS_Data.DState.BED_CurrentPosition_OutOfRange = SYS_DynoState.OutOfRangeStates.Below;
                                }
                                else if (newBedPos > SYS_Config.BedLength_Max)
                                {
                                    SYS_Data.DState.BED_CurrentPosition_OutOfRange = SYS_DynoState.OutOfRangeStates.Above;
                                }
                                else
                                {
                                    SYS_Data.DState.BED_CurrentPosition_OutOfRange = SYS_DynoState.OutOfRangeStates.Within;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This packet captures the target distance measurement from the PAC.
        /// </summary>
        /// <param name="packet">Received packet</param>
        private static void checkBedLengthTargetDistance(CanPacket packet)
        {
            if (!handledPacket)
            {
                if ((packet.ID & 0xf0) == 0x00)
                {
                    if ((packet.ID & 0x0f) == 0x04 || (packet.ID & 0x0f) == 0x0f)
                    {
                        if (packet.CMD == Can_CMD_Defs.CAN_CMD_GOTO_POSITION)
                        {
                            if (packet.Payload[0] == 0x31)
                            {
                                handledPacket = true;

                                double newTargetPos = (ushort)((packet.Payload[3] << 8) + packet.Payload[2]) / 1000.0;
                                // Targets outside the configured range are dropped and the last
                                // target is kept, yet the packet still counts as handled.
                                if (newTargetPos >= SYS_Config.BedLength_Min && newTargetPos <= SYS_Config.BedLength_Max)
                                {
                                    SYS_Data.DState.PC_TargetPosition = newTargetPos;
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Checks for an incoming packet request for the Bluetooth Address.
        /// </summary>
        /// <param name="packet">Received packet</param>
        /// <param name="writer">Object that allows writing of packets to device being communicated with.</param>
        private static void checkIncomingBluetoothAddress(CanPacket packet, IPacketWriter writer)
        {
            if (!handledPacket)
            {
                if ((packet.ID & 0x0f) == 0x04)
                {
                    if (packet.CMD == 0xd1)
                    {
                        // Bit 0x20 clear marks a request, and replies carry it set. Bit 0x10 clear
                        // means read and set means write. A low nibble of 0 addresses the low
                        // three bytes; anything else addresses the high three.
                        if ((packet.Payload[0] & 0x20) == 0x00)
                        {
                            handledPacket = true;
                            //Preview the SYS_Config.EDM_BluetoothAddress
                            if ((packet.Payload[0] & 0x10) == 0x00)
                            {
                                // EDM_BluetoothAddress must hold at least 12 hex digits, with
                                // characters 6 to 11 as the low half and 0 to 5 as the high half.
                                // Otherwise Substring or Convert.ToByte throws.
                                string tempBTaddr = SYS_Config.EDM_BluetoothAddress;
                                // Send back 
                                CanPacket pktBTaddrTMP = new CanPacket();
                                pktBTaddrTMP.ID = (byte)(0x40 + (packet.ID >> 4));
                                pktBTaddrTMP.CMD = 0xd1;
                                if ((packet.Payload[0] & 0x0f) == 0x00)
                                {
                                    pktBTaddrTMP.Payload[0] = 0x20;
                                    pktBTaddrTMP.Payload[1] = Convert.ToByte(tempBTaddr.Substring(6, 2), 16);
                                    pktBTaddrTMP.Payload[2] = Convert.ToByte(tempBTaddr.Substring(8, 2), 16);
                                    pktBTaddrTMP.Payload[3] = Convert.ToByte(tempBTaddr.Substring(10, 2), 16);
                                }
                                else
                                {
                                    pktBTaddrTMP.Payload[0] = 0x21;
                                    pktBTaddrTMP.Payload[1] = Convert.ToByte(tempBTaddr.Substring(0, 2), 16);
                                    pktBTaddrTMP.Payload[2] = Convert.ToByte(tempBTaddr.Substring(2, 2), 16);
                                    pktBTaddrTMP.Payload[3] = Convert.ToByte(tempBTaddr.Substring(4, 2), 16);
                                }
                                writer.sendPacket(pktBTaddrTMP);
                            }
                            // Set the SYS_Config.EDM_BluetoothAddress
                            else
                            {
                                // Each byte becomes two uppercase hex digits, so 0x0A, 0x1B and
                                // 0x2C give "0A1B2C".
                                string tmpStr = packet.Payload[1].ToString("X2");
                                tmpStr += packet.Payload[2].ToString("X2");
                                tmpStr += packet.Payload[3].ToString("X2");

                                CanPacket pktBTaddrTMP = new CanPacket();
                                pktBTaddrTMP.ID = (byte)(0x40 + (packet.ID >> 4));
                                pktBTaddrTMP.CMD = 0xd1;
                                if ((packet.Payload[0] & 0x0f) == 0x00)
                                {
                                    pktBTaddrTMP.Payload[0] = 0x30;
                                    pktBTaddrTMP.Payload[1] = packet.Payload[1];
                                    pktBTaddrTMP.Payload[2] = packet.Payload[2];
                                    pktBTaddrTMP.Payload[3] = packet.Payload[3];
                                    // The low half is only held here. The address changes when the
                                    // high half arrives, so the low half must be written first.
                                    temp_BluetoothAddress = tmpStr;
                                }
                                else
                                {
                                    pktBTaddrTMP.Payload[0] = 0x31;
                                    pktBTaddrTMP.Payload[1] = packet.Payload[1];
                                    pktBTaddrTMP.Payload[2] = packet.Payload[2];
                                    pktBTaddrTMP.Payload[3] = packet.Payload[3];
                                    SYS_Config.EDM_BluetoothAddress = tmpStr + temp_BluetoothAddress;
                                }
                                writer.sendPacket(pktBTaddrTMP);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the ramp rate sent with ID 0x0f and refreshes the PC timeout.
        /// </summary>
        private static void checkPCRamprate(CanPacket packet)
        {
            if (!handledPacket)
            {
                if (packet.ID == 0x0f
                    && packet.CMD == 0xa0)
                {
                    if (packet.Payload[0] == 0x67)
                    {
                        handledPacket = true;

                        // Servicing the timer resets timeout timer, signifying comms link has not been lost.
                        COM_Comms.DeviceTimer_PC = 8;

                        // A raw value of 500 gives 500 × 0.002 × 10 = 10.0, which is then divided
                        // by GearRatio.
                        ushort temp = (ushort)((packet.Payload[3] << 8) + packet.Payload[2]);
                        // Tachometer units = 2 [mS]
                        SYS_Data.DState.PC_RampRate.BaseValue = (temp * 0.002 * 10) / SYS_Config.GearRatio;
                    }
                }
            }
        }

        /// <summary>
        /// This method is used to reset certain debugging variables to zero without a reset of the entire PDA.
        /// </summary>
        /// <param name="packet">Received packet</param>
        private static void checkResetDebugInfo(CanPacket packet)
        {
            if (!handledPacket)
            {
                if ((packet.ID & 0x0f) == 0x04)
                {
                    if (packet.CMD == 0x6f)
                    {
                        if (packet.Payload[0] == 0x70)
                        {
                            handledPacket = true;
                            SYS_Data.Debug.SYS_Debug_Reset();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes an incoming packet and interrogates it to determine what action, if any, to take regarding that 
        /// incoming data.
        /// </summary>
        /// <param name="packetBytes">Array containing a byte representation of the packet received</param>
        /// <param name="writer">Object that allows writing of packets to device being communicated with.</param>
        public static void processPacket(byte[] packetBytes, IPacketWriter writer)
        {
            // Every check reads Payload[0] to Payload[3], so a packet needs at least four payload
            // bytes.
            CanPacket canTemp = CanPacket.createPacket(packetBytes);
            SYS_Data.Debug.IncomingPkts++;

            // While comms are lost nothing is parsed, so no COM_Comms device timer is refreshed
            // from here until CommsLost clears. IncomingPkts still counts these packets.
            if (!COM_Comms.instance().CommsLost)
            {
                // handledPacket is shared by every check below. Once one check claims the packet
                // the rest skip it, so the call order here is the priority order.
                handledPacket = false;

                // An ID with high nibble 0xe0 reloads the send timeout but leaves the packet
                // unclaimed for the checks below.
                if ((canTemp.ID & 0xf0) == 0xe0)
                {
                    SYS_Data.Debug.sendTimeoutCounter = SYS_Debug.kSendTimeoutValue;
                }
                checkForRawSpeedMaster(canTemp);
                checkForRawSpeedSlave(canTemp);
                // Runs on every packet, claimed or not, and recomputes the speed from the last
                // stored raw readings.
                calculatedPitSpeed(canTemp);
                // These come after the speed checks, so master speed packets already claimed there
                // do not refresh DeviceTimer_PitController.
                checkPitMasterIsController(canTemp);
                checkPitSlaveIsController(canTemp);
                if ((canTemp.ID & 0xf0) == 0x10)
                {
                    // TSH 0x12 and TSL 0x34 give 0x1234.
                    SYS_Data.DState.COMSBOX_Timestamp = (ushort)(canTemp.TSH*256 + canTemp.TSL);
                }
                checkPitHfrStatus(canTemp);
                checkPCShootoutStatus(canTemp);
                checkPCRamprate(canTemp);
                checkPCUnitCommand(canTemp);
                checkSetConfig(canTemp, writer);
                checkGetConfig(canTemp, writer);

                // Get the firmware version info
                if (!handledPacket && (canTemp.ID & 0x0f) == 0x04 && canTemp.CMD == Can_CMD_Defs.CAN_CMD_BOOT && canTemp.Payload[0] == Can_CMD_BOOT_Bits.BOOT_FW_VERSION)
                {
                    handledPacket = true;
                    
                    // Send back 
                    writer.sendPacket(PacketFactory.createFWVersionPacket(canTemp.ID));
                }

                // Get the firmware CRC value
                if (!handledPacket && (canTemp.ID & 0x0f) == 0x04 && canTemp.CMD == Can_CMD_Defs.CAN_CMD_BOOT && canTemp.Payload[0] == Can_CMD_BOOT_Bits.BOOT_FW_CRC)
                {
                    handledPacket = true;

                    // Send back 
                    writer.sendPacket(PacketFactory.createFWCRCPacket());
                }


                // The bed and Bluetooth checks come last, so any earlier check that claims a
                // packet takes precedence over them.
                checkBedLengthCurrentDistance(canTemp);
                checkBedLengthTargetDistance(canTemp);
                checkIncomingBluetoothAddress(canTemp, writer);
                checkResetDebugInfo(canTemp);
            }
        }
    }
}
