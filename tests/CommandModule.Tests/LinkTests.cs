/*
 * Tests the command module's packet handling in two ways. ParserTests installs a LoopbackDriver as
 * the channel of the singleton COM_Comms and hands eight-byte packets straight to
 * PacketParser.processPacket. It then checks program state or the bytes the module wrote back
 * through a NetPacketWriter. DynoLinkTests opens real links over loopback sockets: a TcpListener
 * plays the Bluetooth dyno, and UDP discovery responders plus a TCP server play the WiFi dyno
 * server. Those tests check framing, loss of the link and its reopening. Both classes share the
 * statics of SYS_Config, SYS_Data and COM_Comms, so several tests save and restore the settings
 * they change.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace CommandModule.Tests
{
    // The parser's rules, fed packets as the comms thread feeds them; replies come back through a NetPacketWriter.
    public class ParserTests : IDisposable
    {
        /// <summary>
        /// Collects every byte the module writes during one test; Reply reads the tail of it.
        /// </summary>
        private readonly LoopbackDriver loopback = new LoopbackDriver();
        private readonly NetPacketWriter writer;

        /// <summary>
        /// xUnit builds a new instance for each test, so this setup runs again before every test.
        /// That resets the timeout counter that NothingIsHandledWhileCommsAreLost zeroes.
        /// </summary>
        public ParserTests()
        {
            // Touching Program.Display starts the program, or restarts it if a test made it exit,
            // before the channel is swapped.
            SYS_Display DSP = Program.Display;
            COM_Comms.instance().close();   // cancels the program's pending open, which would overwrite the loopback
            COM_Comms.instance().CommsChannel = loopback;
            // A full send-timeout counter makes the parser treat comms as present.
            // NothingIsHandledWhileCommsAreLost shows that a zero counter stops packets from being
            // handled.
            SYS_Data.Debug.sendTimeoutCounter = SYS_Debug.kSendTimeoutValue;
            // With the master in control, the slave's brake bit is ignored, as
            // BrakeBitSetsTheBrakeStateAndServicesThePitTimer relies on.
            SYS_Config.MasterIsController = true;
            writer = new NetPacketWriter(COM_Comms.instance());
        }

        public void Dispose()
        {
            // Detaches the loopback so the next test's constructor installs a fresh one.
            COM_Comms.instance().CommsChannel = null;
        }

        /// <summary>
        /// Eight bytes: id, command, two parameters, the value little-endian, then two zero bytes.
        /// For example, value 1800 (0x0708) gives bytes 0x08 then 0x07. Only the low 16 bits of
        /// value are kept.
        /// </summary>
        internal static byte[] Packet(byte id, byte cmd, byte p0, byte p1, int value)
        {
            return new byte[] { id, cmd, p0, p1, (byte)(value & 0xff), (byte)(value >> 8), 0, 0 };
        }

        private void Process(byte id, byte cmd, byte p0, byte p1, int value)
        {
            PacketParser.processPacket(Packet(id, cmd, p0, p1, value), writer);
        }

        // The last packet the module wrote: the payload of its last NetPacket.
        private CanPacket Reply()
        {
            // Written grows over the whole test, so this is the last packet written so far, not
            // necessarily a reply to the latest Process call.
            byte[] written = loopback.Written.ToArray();
            // A NetPacket stream is an eight-byte header plus the eight-byte packet, so 16 bytes
            // is the least one reply can take.
            Assert.True(written.Length >= 16);
            return CanPacket.createPacket(new ArraySegment<byte>(written, written.Length - 8, 8).ToArray());
        }

        internal static double Speed(int raw)
        {
            // Expected display value for a raw reading: raw × 0.002 revolutions per second,
            // divided by the gear ratio, converted to the configured speed units and rounded to
            // the display's decimals. For example, raw 4000 at ratio 1 is 8 revolutions per second
            // before conversion.
            return Math.Round(SYS_Unit.ConvertTo(UNITS_TYPE.revsps, raw * 0.002 / SYS_Config.GearRatio, SYS_Config.SpeedUnits), SYS_Data.DState.PIT_ControllerSpeed.DecimalPlaces);
        }

        // Readings below 160 do not count: the speed is their average, the one that counts, or zero.
        [Theory]
        [InlineData(4000, 3000, 3500)]
        [InlineData(4000, 159, 4000)]
        [InlineData(100, 3000, 3000)]
        [InlineData(159, 100, 0)]
        public void SpeedComesFromTheMasterAndSlaveReadings(int master, int slave, int expected)
        {
            // The master reading is id 0x2f with parameter 0x0a, and the slave reading is id 0x7f
            // with 0x5b. For 4000 and 3000 both count, giving 3500. For 4000 and 159 only the
            // master counts.
            Process(0x2f, 0x0f, 0x0a, 0, master);
            Process(0x7f, 0x0f, 0x5b, 0, slave);
            Assert.Equal(Speed(expected), SYS_Data.DState.PIT_ControllerSpeed.BaseValue);
        }

        [Fact]
        public void BrakeBitSetsTheBrakeStateAndServicesThePitTimer()
        {
            // Zeroing the pit timer first shows that the brake packet itself sets it back to 8.
            COM_Comms.DeviceTimer_PitController = 0;
            // Value 0x0200 puts 0x02 in the high value byte and gives Active; 0x0100 gives
            // Requested.
            Process(0x2f, 0x0f, 0x1a, 0, 0x0200);
            Assert.Equal(SYS_DynoState.brakeStates.Active, SYS_Data.DState.PIT_BrakeState);
            Assert.Equal(8, COM_Comms.DeviceTimer_PitController);
            Process(0x2f, 0x0f, 0x1a, 0, 0x0100);
            Assert.Equal(SYS_DynoState.brakeStates.Requested, SYS_Data.DState.PIT_BrakeState);
            Process(0x7f, 0x0f, 0x56, 0, 0x0200);   // the slave's brake does not count while the master controls
            Assert.Equal(SYS_DynoState.brakeStates.Requested, SYS_Data.DState.PIT_BrakeState);
        }

        [Fact]
        public void HandsfreeStatesFollowThePit()
        {
            // States 0xa0 to 0xa5 map onto handsfree states 0 to 5. The byte counter stops at
            // 0xa6, so it never wraps.
            for (byte state = 0xa0; state <= 0xa5; state++)
            {
                Process(0x2f, 0x25, state, 0, 0);
                Assert.Equal((SYS_DynoState.handsfreeStates)(state - 0xa0), SYS_Data.DState.PIT_HandsfreeState);
            }
        }

        [Fact]
        public void SetConfigChangesTheSettingAndEchoesItWhenAsked()
        {
            double old = SYS_Config.SpeedMax_kph;
            // Set-config command 0x2f for setting 0xc9, with 0x80 in the second parameter asking
            // for an echo. Value 1800 becomes 180.0 kph, so the setting travels in tenths.
            Process(0x0f, 0x2f, 0xc9, 0x80, 1800);
            Assert.Equal(180.0, SYS_Config.SpeedMax_kph);
            CanPacket echo = Reply();
            // The echo comes from id 0x40 with the flag parameter cleared to 0x00 and the value
            // bytes 0x08, 0x07 (1800).
            Assert.Equal(new byte[] { 0x40, 0x2f, 0xc9, 0x00, 0x08, 0x07 }, new byte[] { echo.ID, echo.CMD, echo.Payload[0], echo.Payload[1], echo.Payload[2], echo.Payload[3] });

            // Get-config command 0x3f returns the stored value in payload bytes 2 and 3.
            Process(0x04, 0x3f, 0xc9, 0, 0);
            CanPacket reply = Reply();
            Assert.Equal(0x40, reply.ID);
            Assert.Equal(0x3f, reply.CMD);
            Assert.Equal(1800, reply.Payload[2] + (reply.Payload[3] << 8));
            SYS_Config.SpeedMax_kph = old;

            double oldRoller = SYS_Config.RollerDiameter;
            // The roller diameter is sent as two 16-bit halves selected by the second parameter:
            // 0x86a0 low and 1 high make 0x186a0 = 100000, which the module stores as 1.0.
            Process(0x0f, 0x2f, 0xcf, 0x00, 0x86a0);
            Process(0x0f, 0x2f, 0xcf, 0x01, 1);
            Assert.Equal(1.0, SYS_Config.RollerDiameter);
            Process(0x04, 0x3f, 0xcf, 0x00, 0);
            Assert.Equal(0x86a0, Reply().Payload[2] + (Reply().Payload[3] << 8));
            Process(0x04, 0x3f, 0xcf, 0x01, 0);
            Assert.Equal(1, Reply().Payload[2] + (Reply().Payload[3] << 8));
            SYS_Config.RollerDiameter = oldRoller;
        }

        [Fact]
        public void BluetoothAddressIsSetInTwoHalvesAndReadBack()
        {
            string old = SYS_Config.EDM_BluetoothAddress;
            // The address is set three bytes per packet: parameter 0x10 carries 33, 44, AA (second
            // parameter, then value low and high bytes), and 0x11 carries 00, 11, 22. Together
            // they read "0011223344AA".
            Process(0x04, 0xd1, 0x10, 0x33, 0xaa44);
            Process(0x04, 0xd1, 0x11, 0x00, 0x2211);
            Assert.Equal("0011223344AA", SYS_Config.EDM_BluetoothAddress);
            // Parameter 0x01 reads back the half holding 00, 11, 22, with 0x21 leading the reply
            // payload.
            Process(0x04, 0xd1, 0x01, 0, 0);
            CanPacket high = Reply();
            Assert.Equal(new byte[] { 0x21, 0x00, 0x11, 0x22 }, high.Payload);
            SYS_Config.EDM_BluetoothAddress = old;
        }

        [Theory]
        [InlineData(1000, SYS_DynoState.OutOfRangeStates.Below)]
        [InlineData(3000, SYS_DynoState.OutOfRangeStates.Within)]
        [InlineData(4000, SYS_DynoState.OutOfRangeStates.Above)]
        public void BedPositionIsCheckedAgainstTheBedLimits(int millimetres, object expected)
        {
            // Bed position arrives in millimetres and is stored in metres, so 3000 becomes 3.0.
            // With the configured limits, 1000 is below, 3000 within and 4000 above.
            Process(0x84, 0xa0, 0x32, 0, millimetres);
            Assert.Equal(millimetres / 1000.0, SYS_Data.DState.BED_CurrentPosition);
            // expected arrives boxed as object from InlineData, so both sides are compared as
            // boxed enum values.
            Assert.Equal(expected, (object)SYS_Data.DState.BED_CurrentPosition_OutOfRange);
        }

        [Fact]
        public void BedTargetOutsideTheLimitsIsIgnored()
        {
            // The first target, 3.0 m, sets the baseline that the out-of-range 5000 mm target must
            // leave unchanged.
            Process(0x04, 0xa0, 0x31, 0, 3000);
            Assert.Equal(3.0, SYS_Data.DState.PC_TargetPosition);
            Process(0x04, 0xa0, 0x31, 0, 5000);
            Assert.Equal(3.0, SYS_Data.DState.PC_TargetPosition);
        }

        [Fact]
        public void NothingIsHandledWhileCommsAreLost()
        {
            Process(0x2f, 0x0f, 0x1a, 0, 0x0100);
            // With the counter at zero, the Active brake packet that follows is dropped and the
            // state stays Requested.
            SYS_Data.Debug.sendTimeoutCounter = 0;
            Process(0x2f, 0x0f, 0x1a, 0, 0x0200);
            Assert.Equal(SYS_DynoState.brakeStates.Requested, SYS_Data.DState.PIT_BrakeState);
        }

        [Fact]
        public void NetPacketStreamCarriesLengthCommandVersionAndPayload()
        {
            // The header carries length 16 (header plus packet), command 8 and version 0, followed
            // by the packet's eight bytes unchanged.
            byte[] stream = new NetPacket(Packet(0x42, 0x2f, 0x19, 1, 50)).toStream();
            Assert.Equal(new byte[] { 0, 16, 0, 0, 0, 8, 0, 0, 0x42, 0x2f, 0x19, 1, 50, 0, 0, 0 }, stream);

            NetPacket packet = new NetPacket(Packet(0x42, 0x2f, 0x19, 1, 50));
            Assert.True(NetPacket.validate(packet));
            // validate rejects a version other than 0, and a length (17) that does not match the
            // stream.
            packet.setVersion(1);
            Assert.False(NetPacket.validate(packet));
            packet = new NetPacket(Packet(0x42, 0x2f, 0x19, 1, 50));
            packet.setLength(17);
            Assert.False(NetPacket.validate(packet));
        }
    }

    // The link to a dyno played by the test on loopback: a Bluetooth dyno on the Microsoft stack, whose get waits until bytes come.
    public class DynoLinkTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the program is started and the
        /// dyno listener is bound, with BLUETOOTH_SPP_ENDPOINT pointing at it, before any link is
        /// opened.
        /// </summary>
        private readonly SYS_Display DSP = Program.Display;
        private readonly TcpListener dyno = Program.BluetoothDyno();
        private readonly int oldModel = SYS_Config.Model_PDA;

        public DynoLinkTests()
        {
            COM_Comms.instance().close();   // cancels the program's pending open, so the test's own open is not skipped
            // Each test starts on this model; BroadcomStackCarriesAPacketEachWay switches to the
            // Archer model, and Dispose restores the saved one.
            SYS_Config.Model_PDA = (int)SYS_Config.Model_PDA_Types.DAPTECH_2240;
        }

        public void Dispose()
        {
            // The link is closed before the listener stops and the endpoint variable is cleared,
            // so no reopen can reach a half-torn-down dyno.
            COM_Comms.instance().close();
            dyno.Stop();
            Environment.SetEnvironmentVariable("BLUETOOTH_SPP_ENDPOINT", null);
            SYS_Config.Model_PDA = oldModel;
        }

        private static Socket Accept(TcpListener listener)
        {
            // Waits up to 10 s for the module to connect. The receive timeout then makes a silent
            // module fail a Receive instead of hanging the test.
            Assert.True(Program.WaitFor(listener.Pending));
            Socket peer = listener.AcceptSocket();
            peer.ReceiveTimeout = 10000;
            return peer;
        }

        // A packet framed as the program's PacketWriter frames it.
        private static byte[] Framed(byte[] bytes)
        {
            // Over Bluetooth the module expects PacketWriter's framing, not the NetPacket stream
            // used over WiFi, so the bytes are produced by a real PacketWriter.
            LoopbackDriver framer = new LoopbackDriver();
            COM_Comms comms = new COM_Comms();   // its own, so the live link's channel is left alone
            comms.CommsChannel = framer;
            new PacketWriter(comms).sendPacketNoTimestamp(CanPacket.createPacket(bytes));
            return framer.Written.ToArray();
        }

        [Fact]
        public void WifiFindsTheDynoServerRegistersAndCarriesPackets()
        {
            string oldIp = SYS_Config.ServerIp;
            SYS_Config.ServerIp = "127.0.0.1";
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            int serverPort = ((IPEndPoint)server.LocalEndpoint).Port;
            // Responders sit on three fixed loopback UDP ports, so discovery finds the server on
            // whichever of them the module probes.
            UdpClient[] discovery = { new UdpClient(new IPEndPoint(IPAddress.Loopback, 52123)), new UdpClient(new IPEndPoint(IPAddress.Loopback, 59748)), new UdpClient(new IPEndPoint(IPAddress.Loopback, 63123)) };
            foreach (UdpClient udp in discovery)
            {
                UdpClient port = udp;
                new Thread(delegate ()
                {
                    try
                    {
                        // The loop ends only when the finally block closes the client, which makes
                        // Receive throw. Background threads keep the test process from waiting on
                        // them.
                        while (true)
                        {
                            IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                            byte[] request = port.Receive(ref from);
                            byte[] reply = new byte[54];
                            // Each reply echoes the first 14 bytes of the request, sets byte 17 to
                            // 2, and puts the server's port big-endian in bytes 52 and 53. For
                            // example, port 50000 (0xC350) gives 0xC3 then 0x50.
                            Array.Copy(request, reply, 14);
                            reply[17] = 2;
                            reply[52] = (byte)(serverPort >> 8);
                            reply[53] = (byte)serverPort;
                            port.Send(reply, reply.Length, from);
                        }
                    }
                    catch (SocketException) { }
                    catch (ObjectDisposedException) { }
                }) { IsBackground = true }.Start();
            }
            try
            {
                COM_Comms.instance().open(SYS_Config.ComsMethodTypes.WIFI);
                Socket peer = Accept(server);
                // The registration: length 21, command 3, version 0, producer id length 11, generation 2, serial, type 0x0b
                // (the ping thread may get a packet in before it).
                string received = "";
                byte[] buffer = new byte[256];
                // Reads are joined with "-", the same separator BitConverter uses, so a pattern
                // split across two reads still matches. The 3000-character cap, about 1000 bytes,
                // ends the loop if the pattern never comes.
                while (!received.Contains("00-15-00-00-00-03-00-00-00-0B-02") && received.Length < 3000)
                {
                    received += "-" + BitConverter.ToString(buffer, 0, peer.Receive(buffer));
                }
                Assert.Contains("00-15-00-00-00-03-00-00-00-0B-02", received);

                // Over WiFi the dyno's packets go in as NetPacket streams. Receiving one clears
                // CommsLost.
                peer.Send(new NetPacket(ParserTests.Packet(0x2f, 0x0f, 0x0a, 0, 4000)).toStream());
                Assert.True(Program.WaitFor(() => SYS_Data.DState.PIT_ControllerSpeed.BaseValue == ParserTests.Speed(4000)));
                Assert.False(COM_Comms.instance().CommsLost);

                // The module's own packets come as NetPackets: length 16, command 8, version 0.
                received = "";
                while (!received.Contains("00-10-00-00-00-08-00-00-42") && received.Length < 3000)
                {
                    received += "-" + BitConverter.ToString(buffer, 0, peer.Receive(buffer));
                }
                Assert.Contains("00-10-00-00-00-08-00-00-42", received);

                // A server that stops in the middle of a packet: the link is found again and registers anew.
                peer.Send(new byte[] { 0x00, 0x10 });
                peer.Close();
                Accept(server).Close();
            }
            finally
            {
                // Closing the UDP clients makes the responder threads' Receive throw, which ends
                // them.
                foreach (UdpClient udp in discovery) udp.Close();
                server.Stop();
                SYS_Config.ServerIp = oldIp;
            }
        }

        [Fact]
        public void BluetoothLinkIsLostWhenTheDynoStopsAndReopenedByTheProgram()
        {
            COM_Comms.instance().open(SYS_Config.ComsMethodTypes.BLUETOOTH);
            Socket peer = Accept(dyno);
            // Connecting alone does not count as comms. CommsLost clears only once a framed packet
            // arrives.
            Assert.True(COM_Comms.instance().CommsLost);
            peer.Send(Framed(ParserTests.Packet(0x2f, 0x0f, 0x0a, 0, 3000)));
            Assert.True(Program.WaitFor(() => !COM_Comms.instance().CommsLost));
            Assert.True(Program.WaitFor(() => SYS_Data.DState.PIT_ControllerSpeed.BaseValue == ParserTests.Speed(3000)));

            peer.Close();
            // kSendTimeoutValue / 250 calls stand in for the 250 ms redraw timer running the send
            // timeout out.
            for (int tick = 0; tick < SYS_Debug.kSendTimeoutValue / 250; tick++) COM_Comms.instance().deviceTimersUpdate();
            Assert.True(COM_Comms.instance().CommsLost);

            // The comms timer tick sees the lost link and reopens it, which Accept then observes
            // as a new connection.
            Program.CommsTimerTick();
            peer = Accept(dyno);
            peer.Send(Framed(ParserTests.Packet(0x2f, 0x0f, 0x0a, 0, 5000)));
            Assert.True(Program.WaitFor(() => !COM_Comms.instance().CommsLost && SYS_Data.DState.PIT_ControllerSpeed.BaseValue == ParserTests.Speed(5000)));

            // The dyno closing its side of the link: the module closes its side too.
            peer.Shutdown(SocketShutdown.Send);
            byte[] buffer = new byte[4096];
            // Receive returns 0 once the module has closed its side after seeing the dyno's
            // shutdown.
            Assert.True(Program.WaitFor(() => peer.Receive(buffer) == 0));
            peer.Close();
        }

        // The Archer's Broadcom stack carries the dyno's speed reading in and the module's state out.
        [Fact]
        public void BroadcomStackCarriesAPacketEachWay()
        {
            SYS_Config.Model_PDA = (int)SYS_Config.Model_PDA_Types.ARCHER_14803;
            COM_Comms.instance().open(SYS_Config.ComsMethodTypes.BLUETOOTH);
            Socket peer = Accept(dyno);
            // The Broadcom channel can take seconds to come up, so the test waits for the channel
            // type before sending.
            Assert.True(Program.WaitFor(() => COM_Comms.instance().CommsChannel is COM_Driver_Bluetooth_BCBTS));
            // A slave reading of 0 is below 160 and does not count, so the speed is the master's
            // 7000 alone. Both packets go in one send.
            peer.Send(Framed(ParserTests.Packet(0x7f, 0x0f, 0x5b, 0, 0)).Concat(Framed(ParserTests.Packet(0x2f, 0x0f, 0x0a, 0, 7000))).ToArray());
            Assert.True(Program.WaitFor(() => SYS_Data.DState.PIT_ControllerSpeed.BaseValue == ParserTests.Speed(7000)));
            Assert.Contains(KnobPacket, Received(peer, 300));
            peer.Close();
        }

        // What the module sends in the given time, as hex bytes.
        private static string Received(Socket peer, int milliseconds)
        {
            string received = "";
            byte[] buffer = new byte[4096];
            Stopwatch time = Stopwatch.StartNew();
            while (time.ElapsedMilliseconds < milliseconds)
            {
                // Poll takes microseconds, so each check waits at most 10 ms.
                if (peer.Poll(10000, SelectMode.SelectRead)) received += "-" + BitConverter.ToString(buffer, 0, peer.Receive(buffer));
            }
            return received;
        }

        private static int Count(string received, string packet)
        {
            // Counts non-overlapping matches from how much the string shrinks. For example, two
            // matches of the 8-character KnobPacket remove 16 characters, giving 2.
            return (received.Length - received.Replace(packet, "").Length) / packet.Length;
        }

        private const string KnobPacket = "42-2F-19";
        private const string GotoPacket = "48-A0-00-32-00";    // the goto command 0xa0 is stuffed with a 0x00

        // The module's state goes out every cycle (100 ms) while the dyno sends nothing.
        [Fact]
        public void StateGoesOutEveryCycleWhileTheDynoIsSilent()
        {
            COM_Comms.instance().open(SYS_Config.ComsMethodTypes.BLUETOOTH);
            Socket peer = Accept(dyno);
            // At one packet per 100 ms cycle, 1000 ms gives about 10. The 6 to 11 range leaves
            // room for timing.
            Assert.InRange(Count(Received(peer, 1000), KnobPacket), 6, 11);
            peer.Close();
        }

        // Opening a link (the WiFi radio takes 2 s to come on) leaves the screens' timer at once; closing switches the radio off.
        [Fact]
        public void OpeningALinkDoesNotHoldUpTheScreens()
        {
            string oldIp = SYS_Config.ServerIp;
            SYS_Config.ComsMethodTypes oldMethod = SYS_Config.ComsMethod;
            SYS_Config.ServerIp = "127.0.0.1";
            // With WiFi chosen, the comms timer tick opens a WiFi link, and it must return within
            // 500 ms although the radio takes 2 s.
            SYS_Config.ComsMethod = SYS_Config.ComsMethodTypes.WIFI;
            try
            {
                Stopwatch time = Stopwatch.StartNew();
                Program.CommsTimerTick();
                Assert.InRange(time.ElapsedMilliseconds, 0, 500);
                Assert.True(Program.WaitFor(() => new WIFIController().State == WIFIController.WIFIStatus.Enabled));
                Assert.True(Program.WaitFor(() => COM_Comms.instance().CommsChannel != null));
                COM_Comms.instance().close();
                // Closing the link leaves the WiFi radio switched off.
                Assert.Equal(WIFIController.WIFIStatus.Disabled, new WIFIController().State);

                // Another method asked for while the WiFi link is still being opened replaces it.
                COM_Comms.instance().open(SYS_Config.ComsMethodTypes.WIFI);
                // Asking for Bluetooth at once replaces the pending WiFi open. The dyno's Accept
                // shows the Bluetooth link was the one made.
                COM_Comms.instance().open(SYS_Config.ComsMethodTypes.BLUETOOTH);
                Accept(dyno).Close();
            }
            finally
            {
                SYS_Config.ServerIp = oldIp;
                SYS_Config.ComsMethod = oldMethod;
            }
        }

        // The goto position goes out every cycle while Lengthen is held, once for a single shot, none once released.
        [Fact]
        public void BedPositionIsSentOnlyWhileAnUpdateIsRequested()
        {
            // Starting within range and with updates disabled means only the key presses below can
            // request goto packets.
            SYS_Data.DState.BED_CurrentPosition_OutOfRange = SYS_DynoState.OutOfRangeStates.Within;
            SYS_Data.CMS.requestedMode.WheelbaseUpdateRequested = SYS_ModeUnit.SYS_WheelbaseUpdateMode.Update_Disabled;
            Program.Open("Button_SetBed");
            COM_Comms.instance().open(SYS_Config.ComsMethodTypes.BLUETOOTH);
            Socket peer = Accept(dyno);

            // Holding Down sends a goto packet each cycle, so 500 ms expects 2 to 6 of them.
            DSP.currentMenu.events.KeyDown(DSP.mainForm, new KeyEventArgs(Keys.Down));
            Assert.InRange(Count(Received(peer, 500), GotoPacket), 2, 6);
            DSP.currentMenu.events.KeyUp(DSP.mainForm, new KeyEventArgs(Keys.Down));
            // Drains packets already in flight at key up before checking that none follow.
            Received(peer, 200);
            Assert.Equal(0, Count(Received(peer, 500), GotoPacket));

            // Right is a single shot: exactly one packet, then a wait for key up, which disables
            // updates again.
            DSP.currentMenu.events.KeyDown(DSP.mainForm, new KeyEventArgs(Keys.Right));
            Assert.Equal(1, Count(Received(peer, 500), GotoPacket));
            Assert.Equal(SYS_ModeUnit.SYS_WheelbaseUpdateMode.Update_SingleShotWaitingForKeyUp, SYS_Data.CMS.requestedMode.WheelbaseUpdateRequested);
            DSP.currentMenu.events.KeyUp(DSP.mainForm, new KeyEventArgs(Keys.Right));
            Assert.Equal(SYS_ModeUnit.SYS_WheelbaseUpdateMode.Update_Disabled, SYS_Data.CMS.requestedMode.WheelbaseUpdateRequested);
            peer.Close();
        }

        // In demo mode the driver fakes the link: with no dyno, comms count as present and are not reopened.
        [Fact]
        public void DemoModeCountsTheLinkAsPresent()
        {
            // Stopping the listener leaves no dyno at all, so any link that counts as present is
            // the driver's own.
            dyno.Stop();
            SYS_Config.DEMO_MODE = true;
            try
            {
                COM_Comms.instance().open(SYS_Config.ComsMethodTypes.BLUETOOTH);
                Assert.True(Program.WaitFor(() => !COM_Comms.instance().CommsLost));
                COM_Driver channel = COM_Comms.instance().CommsChannel;
                // Even after the timeout is run out and the comms timer ticks, the same channel
                // instance stays, so no reopen happened.
                for (int tick = 0; tick < SYS_Debug.kSendTimeoutValue / 250; tick++) COM_Comms.instance().deviceTimersUpdate();
                Program.CommsTimerTick();
                Assert.Same(channel, COM_Comms.instance().CommsChannel);
            }
            finally
            {
                SYS_Config.DEMO_MODE = false;
            }
        }

        [Fact]
        public void PitSilenceZeroesTheSpeed()
        {
            SYS_Data.DState.PIT_ControllerSpeed.BaseValue = 10;
            // Eight timer updates with no pit packet run the pit timer out, and the speed drops to
            // zero.
            COM_Comms.DeviceTimer_PitController = 8;
            for (int tick = 0; tick < 8; tick++) COM_Comms.instance().deviceTimersUpdate();
            Assert.Equal(0.0, SYS_Data.DState.PIT_ControllerSpeed.BaseValue);
        }
    }
}
