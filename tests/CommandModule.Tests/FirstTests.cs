using System;
using System.Windows.Forms;
using OpenNETCF.AppSettings;
using Xunit;

namespace CommandModule.Tests
{
    public class StartTests
    {
        // Each main menu button opens its screen, and every other screen draws and redraws.
        [Fact]
        public void EveryScreenIsCreatedAndDraws()
        {
            SYS_Display DSP = Program.Display;
            string[] mainButtons = { "Button_Brake", "Button_Advanced", "Button_Load", "Button_Handsfree", "Button_Speed", "Button_Basic", "Button_SetBed", "Button_Menu", "Button_Help" };
            foreach (string name in mainButtons)
            {
                DSP.currentMenu.activateMenu(DSP.menuMain);
                ((EVENT_Main)DSP.menuMain.events).MouseClick(DSP.mainForm.Controls[DSP.menuMain.controlMatrix[name]], null);
                Assert.NotSame(DSP.menuMain, DSP.currentMenu);
                DSP.redraw();
                Assert.Equal("Label_Speed", DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Label_Speed"]].Name);
            }
            MENU_Base[] others = { DSP.menuConfig_Setup02, DSP.menuConfig_Setup03, DSP.menuConfig_Exit, DSP.menuRate, DSP.menuBalance, DSP.menuGraph_Clear, DSP.menuMain };
            foreach (MENU_Base screen in others)
            {
                DSP.currentMenu.activateMenu(screen);
                DSP.redraw();
                Assert.Same(screen, DSP.currentMenu);
                Assert.Equal("Label_Speed", DSP.mainForm.Controls[screen.controlMatrix["Label_Speed"]].Name);
            }
            Assert.Equal(SYS_Data.DState.PIT_ControllerSpeed.ToString(), DSP.mainForm.Controls[DSP.menuMain.controlMatrix["Label_Speed"]].Text);
        }

        [Fact]
        public void SettingsKeepTheirTypesAcrossSaveAndReload()
        {
            SYS_Display DSP = Program.Display;
            SYS_Config.RollerDiameter = 0.25;
            SYS_Config.AllowSounds = false;
            SYS_Config.ServerIp = "127.0.0.1";
            SYS_Config.LoadResolution = RESOLUTION_TYPE.coarse;
            SYS_Config.save();

            SettingsFile reloaded = new SettingsFile(SYS_Config.ApplicationPathname + "\\Configuration\\PdaSettings.xml");
            Assert.Equal(0.25, reloaded.GetSetting("PdaSettings", "RollerDiameter").Value);
            Assert.Equal(false, reloaded.GetSetting("PdaSettings", "AllowSounds").Value);
            Assert.Equal("127.0.0.1", reloaded.GetSetting("PdaSettings", "ServerIpAddress").Value);
            Assert.Equal(RESOLUTION_TYPE.coarse, reloaded.GetSetting("PdaSettings", "LoadResolution").Value);
            Assert.Null(reloaded.GetSetting("PdaSettings", "NoSuchSetting").Value);
            SYS_Config.RollerDiameter = 0.218;
            SYS_Config.AllowSounds = true;
            SYS_Config.save();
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
            COM_Comms.instance().CommsChannel = loopback;
            SYS_Data.Debug.sendTimeoutCounter = SYS_Debug.kSendTimeoutValue;
            PacketWriter writer = new PacketWriter(COM_Comms.instance());

            CanPacket reading = new CanPacket();
            reading.ID = 0x2f;
            reading.CMD = 0x0f;
            reading.Payload[0] = 0x0a;
            reading.Payload[2] = 0xa0;
            reading.Payload[3] = 0x0f;
            writer.sendPacketNoTimestamp(reading);
            byte[] frame = loopback.Written.ToArray();
            Assert.Equal(0xa0, frame[0]);
            Assert.Equal(frame.Length, frame[1]);
            Assert.Equal(13, frame.Length);

            foreach (byte b in frame) PacketTester.testPacket(b, writer);
            double revsPerSecond = 4000 * 0.002 / SYS_Config.GearRatio;
            Assert.Equal(Math.Round(SYS_Unit.ConvertTo(UNITS_TYPE.revsps, revsPerSecond, SYS_Config.SpeedUnits), SYS_Data.DState.PIT_ControllerSpeed.DecimalPlaces), SYS_Data.DState.PIT_ControllerSpeed.BaseValue);

            frame[frame.Length - 1] ^= 0x01;   // corrupt the CRC
            PacketParser.zeroSpeed();
            foreach (byte b in frame) PacketTester.testPacket(b, writer);
            Assert.Equal(0.0, SYS_Data.DState.PIT_ControllerSpeed.BaseValue);
            COM_Comms.instance().CommsChannel = null;
        }
    }
}
