/*
 * A start with no settings file is checked for written defaults, the main menu, a disposed splash
 * and a connection to a listening endpoint. A packet is framed through a loopback channel and read
 * back one byte at a time, once intact and once with a corrupted CRC. Both tests use the COM_Comms
 * singleton and close it when done, so the link does not carry over.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace CommandModule.Tests
{
    public class StartTests
    {
        // A start as SYS_Program's MainForm makes it, with no settings file: the defaults are written, the configured
        // link (Bluetooth) is opened, the splash makes way for the main menu.
        [Fact]
        public void StartWritesTheSettingsOpensTheLinkAndShowsTheMainMenu()
        {
            string folder = SYS_Config.ApplicationPathname + "/";
            SYS_Display DSP = Program.Display;
            File.WriteAllText(folder + "ExitCheck.TXT", "");
            Program.CommsTimerTick();
            // Removing the file and the settings held in memory makes the start below write the
            // defaults again.
            File.Delete(folder + "Configuration/PdaSettings.xml");
            Program.ForgetSettings();
            TcpListener dyno = Program.BluetoothDyno();
            try
            {
                // The display is read again because a start builds a new one.
                DSP = Program.Display;
                Assert.True(File.Exists(folder + "Configuration/PdaSettings.xml"));
                Assert.Same(DSP.menuMain, DSP.currentMenu);
                // The splash is a private field, so it is read by reflection.
                Assert.True(((Form)typeof(MainForm).GetField("ms_frmSplash", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(DSP.mainForm)).IsDisposed);
                // WaitFor polls until the listener has a pending connection from the started link.
                Assert.True(Program.WaitFor(dyno.Pending));
            }
            finally
            {
                // Closing the singleton and clearing the endpoint variable lets later tests start
                // without this link.
                COM_Comms.instance().close();
                dyno.Stop();
                Environment.SetEnvironmentVariable("BLUETOOTH_SPP_ENDPOINT", null);
            }
        }
    }

    public class LinkTests
    {
        // A PIT master speed reading whose value bytes hold 0xa0, framed by PacketWriter and read back by PacketTester.
        [Fact]
        public void FramedPacketIsReadBackThroughTheCrcAndStuffing()
        {
            SYS_Display DSP = Program.Display;
            LoopbackDriver loopback = new LoopbackDriver();
            COM_Comms.instance().close();
            // The loopback channel keeps every byte written, so the frame can be inspected and
            // replayed.
            COM_Comms.instance().CommsChannel = loopback;
            SYS_Data.Debug.sendTimeoutCounter = SYS_Debug.kSendTimeoutValue;
            PacketWriter writer = new PacketWriter(COM_Comms.instance());

            CanPacket reading = new CanPacket();
            reading.ID = 0x2f;
            reading.CMD = 0x0f;
            reading.Payload[0] = 0x0a;
            // Bytes 2 and 3 hold 4000, and its low byte 0xa0 equals the frame's start byte, so
            // reading it back tests the stuffing.
            reading.Payload[2] = 0xa0;
            reading.Payload[3] = 0x0f;
            writer.sendPacketNoTimestamp(reading);
            byte[] frame = loopback.Written.ToArray();
            Assert.Equal(0xa0, frame[0]);
            Assert.Equal(frame.Length, frame[1]);
            // The second byte is the frame's total length, 13 here.
            Assert.Equal(13, frame.Length);

            // Feeding the frame one byte at a time matches how received bytes arrive.
            foreach (byte b in frame) PacketTester.testPacket(b, writer);
            // 4000 counts at 0.002 each, divided by the gear ratio, gives revolutions per second,
            // which are then converted to the configured speed units.
            double revsPerSecond = 4000 * 0.002 / SYS_Config.GearRatio;
            Assert.Equal(Math.Round(SYS_Unit.ConvertTo(UNITS_TYPE.revsps, revsPerSecond, SYS_Config.SpeedUnits), SYS_Data.DState.PIT_ControllerSpeed.DecimalPlaces), SYS_Data.DState.PIT_ControllerSpeed.BaseValue);

            frame[frame.Length - 1] ^= 0x01;   // corrupt the CRC
            // Zeroing the speed first means only a frame that is accepted can change it. The
            // corrupted frame must leave it at zero.
            PacketParser.zeroSpeed();
            foreach (byte b in frame) PacketTester.testPacket(b, writer);
            Assert.Equal(0.0, SYS_Data.DState.PIT_ControllerSpeed.BaseValue);
            // Detaching the loopback stops later sends from writing into it.
            COM_Comms.instance().CommsChannel = null;
        }
    }
}
