using System;
using System.Threading;

namespace CommandModule
{
    /// <summary>
    /// The link to the dyno: opens the configured driver, feeds what it receives to the packet parser
    /// and sends the command module's state every cycle.
    /// </summary>
    class COM_Comms
    {
        const int kCyclePeriod = 100;           // ms between two sendings of the module's state
        const int kDeviceTimerPeriod = 250;     // ms between two calls of deviceTimersUpdate (MainForm's redraw timer)
        const string kSerialPort = "COM1";

        // Set by the parser when a device is heard from, counted down every 250ms; at zero what it guards falls back.
        public static int DeviceTimer_PitController;
        public static int DeviceTimer_PC;
        public static int DeviceTimer_BedCtrl;
        public static int DeviceTimer_FeatureLevel;

        private static COM_Comms comms;

        public COM_Driver CommsChannel;
        private ThreadControl commsThread;
        private object openLock = new object();
        private object createLock = new object();
        private bool opening;
        private SYS_Config.ComsMethodTypes openingMethod;

        public static COM_Comms instance()
        {
            if (comms == null)
            {
                comms = new COM_Comms();
            }
            return comms;
        }

        /// <summary>
        /// True while there is no link or nothing has been received for kSendTimeoutValue ms (the demo has no dyno to hear from).
        /// </summary>
        public bool CommsLost
        {
            // close() zeroes sendTimeoutCounter, so after every reopen the link reads as lost
            // until the first bytes arrive.
            get { return (CommsChannel == null) || (!SYS_Config.DEMO_MODE && SYS_Data.Debug.sendTimeoutCounter <= 0); }
        }

        public void open(SYS_Config.ComsMethodTypes method)
        {
            lock (openLock)
            {
                if (opening && method == openingMethod)
                {
                    return;     // the driver is still being opened by this method: a reopen waits for it
                }
                // This also stops an open by another method that is still in progress; its thread
                // sees the stop request and closes whatever driver it gets.
                close();

                // Serial and Bluetooth use PacketWriter and feed received bytes to PacketTester
                // one at a time; WiFi uses NetPacketWriter and parses whole packets (netPackets).
                IPacketWriter writer = new PacketWriter(this);
                COM_Driver.DriverType type;
                string port;

                switch (method)
                {
                    case SYS_Config.ComsMethodTypes.SERIAL:
                        type = COM_Driver.DriverType.RS232;
                        port = kSerialPort;
                        break;

                    case SYS_Config.ComsMethodTypes.WIFI:
                        type = COM_Driver.DriverType.WIFI;
                        port = SYS_Config.ServerIp;
                        writer = new NetPacketWriter(this);
                        break;

                    default:
                        // The Archer's Bluetooth is the Broadcom stack, the other models' the Microsoft stack
                        type = (SYS_Config.Model_PDA == (int)SYS_Config.Model_PDA_Types.ARCHER_14803) ? COM_Driver.DriverType.BLUETOOTH_BCBTS : COM_Driver.DriverType.BLUETOOTH_MSBTS;
                        port = SYS_Config.EDM_BluetoothAddress;
                        break;
                }

                // The driver is created on the comms thread: opening a link may take seconds and must not hold up the screens.
                ThreadControl thread = null;
                // The delegate reads thread only when it runs, so it sees the ThreadControl stored
                // here; the variable is declared first because an initializer cannot refer to
                // itself.
                thread = new ThreadControl("commsThread->" + type, delegate { commsThreadFunc(thread, type, port, writer, method == SYS_Config.ComsMethodTypes.WIFI); });
                commsThread = thread;
                // opening stays true until the comms thread stores its driver or close() runs;
                // until then a repeated open by the same method is ignored.
                opening = true;
                openingMethod = method;
                thread.start();
            }
        }

        public void close()
        {
            lock (openLock)
            {
                SYS_Data.Debug.sendTimeoutCounter = 0;
                opening = false;
                if (commsThread != null)
                {
                    // The thread is only asked to stop; if a create is under way, it finishes and
                    // that thread then closes the driver itself. The receive thread watches the
                    // same ThreadControl and stops too.
                    commsThread.requestStopping();
                    commsThread = null;
                }
                if (CommsChannel != null)
                {
                    CommsChannel.close();
                    CommsChannel = null;
                }
            }
        }

        /// <summary>
        /// CommsChannel is read once into a local because close() on another thread may null it
        /// between the test and the call.
        /// </summary>
        public bool put(byte[] data, int length)
        {
            COM_Driver channel = CommsChannel;
            return (channel != null) && channel.put(data, length);
        }

        public bool flush()
        {
            COM_Driver channel = CommsChannel;
            return (channel != null) && channel.flush();
        }

        /// <summary>
        /// Called every 250ms: counts the device timers down and lets what they guard fall back when one runs out.
        /// </summary>
        public void deviceTimersUpdate()
        {
            // A timer counts down only while it is positive, so each fallback runs once per arming
            // and a timer left at 0 never fires; a value of N runs out after N calls, about N ×
            // 250 ms.
            if (DeviceTimer_PitController > 0 && --DeviceTimer_PitController == 0)
            {
                PacketParser.zeroSpeed();
            }
            if (DeviceTimer_PC > 0 && --DeviceTimer_PC == 0)
            {
                SYS_Data.DState.PC_ShootoutMode = SYS_PCShootoutMode.Unknown;
            }
            if (DeviceTimer_BedCtrl > 0 && --DeviceTimer_BedCtrl == 0)
            {
                SYS_Data.DState.BED_CurrentPosition_OutOfRange = SYS_DynoState.OutOfRangeStates.Unknown;
            }
            if (DeviceTimer_FeatureLevel > 0 && --DeviceTimer_FeatureLevel == 0)
            {
                SYS_Config.ChangeFeatureLevel(SYS_Config.FeatureLevel_NONE);
            }
            // The counter is in ms, so it can end up to 249 below zero; CommsLost tests for <= 0.
            if (SYS_Data.Debug.sendTimeoutCounter > 0)
            {
                SYS_Data.Debug.sendTimeoutCounter -= kDeviceTimerPeriod;
            }
        }

        private void commsThreadFunc(ThreadControl thread, COM_Driver.DriverType type, string port, IPacketWriter writer, bool netPackets)
        {
            COM_Driver channel = null;
            lock (createLock)   // one driver at a time: a reopen waits until the open it replaces has ended
            {
                // If the stop came before this thread ran, nothing is created and the status check
                // below returns.
                if (thread.ThreadStatus != ThreadControl.THREAD_STATUS.RequestToTerminated)
                {
                    channel = COM_Driver.create(type, port);
                }
                // Status is checked again under openLock, so a close() that races with the create
                // either finds CommsChannel set and closes it, or is seen here.
                lock (openLock)
                {
                    if (thread.ThreadStatus == ThreadControl.THREAD_STATUS.RequestToTerminated)
                    {
                        if (channel != null) channel.close();   // closed while it was being opened
                        return;
                    }
                    // Cleared even when the create failed, so a later open by the same method is
                    // no longer ignored.
                    opening = false;
                    CommsChannel = channel;
                }
            }
            // A failed create leaves CommsChannel null, so CommsLost stays true; nothing here
            // tries again.
            if (channel == null)
            {
                return;
            }

            // Received bytes are handled on their own thread: a driver's get may wait until bytes come.
            new ThreadControl("receiveThread->" + type, delegate { receiveThreadFunc(thread, channel, writer, netPackets); }).start();

            int debugIndex = 0;
            while (thread.ThreadStatus != ThreadControl.THREAD_STATUS.RequestToTerminated)
            {
                try
                {
                    int tickCount = Environment.TickCount;
                    // TickCount is in ms and wraps, but int subtraction still gives the right
                    // difference across the wrap. A late cycle sends once; it does not send twice
                    // to catch up.
                    int diff = tickCount - SYS_Data.Debug.LastTickCount;
                    if (diff >= kCyclePeriod)
                    {
                        SYS_Data.Debug.LastTickCount = tickCount;
                        SYS_Data.Debug.LastDiff = diff;
                        SYS_Data.Debug.MinDiff = Math.Min(SYS_Data.Debug.MinDiff, diff);
                        SYS_Data.Debug.MaxDiff = Math.Max(SYS_Data.Debug.MaxDiff, diff);

                        writer.sendPacket(PacketFactory.createKnobPacket());
                        writer.sendPacket(PacketFactory.createDigitalInputsPacket());
                        writer.sendPacket(PacketFactory.createHFRModePacket());
                        writer.sendPacket(PacketFactory.createDynoModePacket());
                        writer.sendPacket(PacketFactory.create4WDBalancePacket());
                        // The bed position goes out every cycle while it is held (Continuous), once for a single shot.
                        SYS_ModeUnit.SYS_WheelbaseUpdateMode update = SYS_Data.CMS.requestedMode.WheelbaseUpdateRequested;
                        if (update == SYS_ModeUnit.SYS_WheelbaseUpdateMode.Update_Continuous || update == SYS_ModeUnit.SYS_WheelbaseUpdateMode.Update_SingleShot)
                        {
                            if (update == SYS_ModeUnit.SYS_WheelbaseUpdateMode.Update_SingleShot)
                            {
                                // The state is switched before sending, so the next cycle does not
                                // send the single shot again.
                                SYS_Data.CMS.requestedMode.WheelbaseUpdateRequested = SYS_ModeUnit.SYS_WheelbaseUpdateMode.Update_SingleShotWaitingForKeyUp;
                            }
                            CanPacket position = PacketFactory.createRequestedPositionPacket();
                            // createRequestedPositionPacket may return null; nothing is sent then,
                            // but the single shot is still used up.
                            if (position != null)
                            {
                                writer.sendPacket(position);
                            }
                        }
                        writer.sendPacket(PacketFactory.createDebugInfoPacket(debugIndex));
                        // One debug item goes out per cycle, so each of the kNumInfo items repeats
                        // every kNumInfo × 100 ms.
                        debugIndex = (debugIndex + 1) % SYS_Debug.kNumInfo;
                    }
                    else
                    {
                        Thread.Sleep(10);
                    }
                }
                catch
                {
                    // An exception only counts an error and the loop goes on; packets after the
                    // throwing one are skipped for that cycle.
                    SYS_Data.Debug.DetectedErrors++;
                }
            }
        }

        private void receiveThreadFunc(ThreadControl thread, COM_Driver channel, IPacketWriter writer, bool netPackets)
        {
            while (thread.ThreadStatus != ThreadControl.THREAD_STATUS.RequestToTerminated)
            {
                try
                {
                    byte[] rxBuffer = null;
                    channel.get(ref rxBuffer);
                    // A stop requested while get was waiting ends the loop without handling what
                    // get returned.
                    if (thread.ThreadStatus == ThreadControl.THREAD_STATUS.RequestToTerminated)
                    {
                        break;
                    }
                    if (rxBuffer != null && rxBuffer.Length > 0)
                    {
                        // Any data at all resets the link timeout, even bytes that never form a
                        // valid packet.
                        SYS_Data.Debug.sendTimeoutCounter = SYS_Debug.kSendTimeoutValue;
                        if (netPackets)
                        {
                            PacketParser.processPacket(rxBuffer, writer);
                        }
                        else
                        {
                            // A stream read can end inside a packet, so the bytes are fed one at a
                            // time.
                            foreach (byte rxByte in rxBuffer)
                            {
                                PacketTester.testPacket(rxByte, writer);
                            }
                        }
                    }
                    else
                    {
                        Thread.Sleep(10);
                    }
                }
                catch
                {
                    SYS_Data.Debug.DetectedErrors++;
                }
            }
        }
    }
}
