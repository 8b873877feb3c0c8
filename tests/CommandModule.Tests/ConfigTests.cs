/*
 * xUnit tests that drive the Command Module the way a person would, through Program's helpers
 * (Open, Tap, Key and the timer ticks), and then check SYS_Config, the menu on show and what
 * Configuration/PdaSettings.xml holds on disk. Every test shares the program's static settings,
 * display and settings file, so each one puts back what it changes, either in a finally block or
 * in its last lines. Restart rebuilds the settings from files alone. The Bluetooth tests take a
 * listener from Program.BluetoothDyno and clear BLUETOOTH_SPP_ENDPOINT when they finish.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using OpenNETCF.AppSettings;
using Xunit;

namespace CommandModule.Tests
{
    // Settings, the configuration screens, exit and power, as a person uses them.
    public class ConfigTests
    {
        private readonly SYS_Display DSP = Program.Display;
        /// <summary>
        /// Paths here are joined with '/', which is why the boot-check path from SYS_Config has its
        /// backslashes replaced before it is tested.
        /// </summary>
        private static readonly string Folder = SYS_Config.ApplicationPathname + "/";
        /// <summary>
        /// For example, on day 3 of month 5 the code is 3 + 5 + 8 = "16". It is worked out once,
        /// when the class loads, and can only be 10 to 51, so it is always two digits.
        /// </summary>
        private static readonly string ExitCode = (DateTime.Now.Day + DateTime.Now.Month + 8).ToString();

        /// <summary>
        /// Reads the setting again from the file on disk, so an assert sees what was actually saved
        /// and not the value held in memory.
        /// </summary>
        private static object Saved(string name)
        {
            return new SettingsFile(Folder + "Configuration/PdaSettings.xml").GetSetting("PdaSettings", name).Value;
        }

        // Starts over with no settings file: what the next start reads, with an old Config.DAT when one is given.
        private static void Restart(string configDat)
        {
            // Config.CONV is deleted along with the settings file, because the conversion tests
            // expect load to create it again.
            File.Delete(Folder + "Configuration/PdaSettings.xml");
            File.Delete(Folder + "Configuration/Config.CONV");
            if (configDat != null) File.WriteAllText(Folder + "Configuration/Config.DAT", configDat);
            // Settings in memory are dropped before load runs, so load has only the files to go
            // on. The corrupt-file test below keeps the same order.
            Program.ForgetSettings();
            SYS_Config.load();
        }

        /// <summary>
        /// Builds a Config.DAT with one "Title = value" per line and the version on the first line.
        /// The values are chosen so that each one the tests check can be told apart from its
        /// default: roller 0.3, kph SpeedMax 150 (every other speed value is 1), bed maximum 3.1
        /// and coarse load resolution.
        /// </summary>
        private static string OldConfig(string version)
        {
            string[] titles = { "Config file version", "AllowSounds", "RollerDiameter", "SpeedUnits", "SpeedResolution" };
            string[] values = { version, "False", "0.3", "kph", "fine" };
            string text = "";
            for (int i = 0; i < titles.Length; i++) text += titles[i] + " = " + values[i] + "\n";
            foreach (string unit in new[] { "kph", "mph", "rpm" })
                foreach (string name in new[] { "SpeedMax", "SpeedMin", "SpeedFineLargeInc", "SpeedFineSmallInc", "SpeedCoarseLargeInc", "SpeedCoarseSmallInc" })
                    text += name + "(" + unit + ") = " + (unit == "kph" && name == "SpeedMax" ? "150" : "1") + "\n";
            text += "RampRateMax = 200\nRampRateMin = 0\nRampRateLargeInc = 10\nRampRateSmallInc = 1\nLoadResolution = coarse\nLoadMax = 200\nLoadMin = 0\n" +
                    "LoadFineLargeInc = 5\nLoadFineSmallInc = 0.1\nLoadCoarseLargeInc = 10\nLoadCoarseSmallInc = 1\nIn4wdMode = True\nMasterIsController = True\n" +
                    "IsA4wdBed = True\nBedLength_Max(m) = 3.1\nBedLength_Min(m) = 2.2\nBalanceLoadMax = 9999\nBalanceLoadMin = -9999\nBalanceLoadLargeInc = 100\nBalanceLoadSmallInc = 10\n";
            foreach (string unit in new[] { "kph", "mph" })
                text += "BalanceSpeedMax(" + unit + ") = 20\nBalanceSpeedMin(" + unit + ") = -20\nBalanceSpeedLargeInc(" + unit + ") = 1\nBalanceSpeedSmallInc(" + unit + ") = 0.1\n";
            // These lines come last. For version 1.0a they are not taken in, so the address and
            // gear ratio keep their defaults of 000000000000 and 1.0.
            return text + "EDMBluetoothAddress = 0012F3026E99\nPDAModel = IPAQ_112\nDemoMode = False\nFanMode1 = STATE_on\nFanMode2 = STATE_off\nGearRatio = 2\nFeatureLevel = 7\n";
        }

        [Fact]
        public void AFirstStartWritesTheDefaultsAndACorruptFileIsSetAside()
        {
            Restart(null);
            // On a first start the default of 3.5 is both written to the file and loaded into
            // memory.
            Assert.Equal(3.5, Saved("BedLength_Max_m"));
            Assert.Equal(3.5, SYS_Config.BedLength_Max);

            // Unfinished XML. Load is expected to rename the file with a CORRUPT suffix and write
            // the defaults again, with ComsMethod set to BLUETOOTH.
            File.WriteAllText(Folder + "Configuration/PdaSettings.xml", "<settings><group name=");
            Program.ForgetSettings();
            SYS_Config.load();
            Assert.True(File.Exists(Folder + "Configuration/PdaSettings.xmlCORRUPT"));
            Assert.Equal("BLUETOOTH", Saved("ComsMethod"));
            // The file that was set aside is removed, so that on the next run the existence check
            // can only pass if a new rename happens.
            File.Delete(Folder + "Configuration/PdaSettings.xmlCORRUPT");
        }

        // Versions from 1.0a on share the first lines; each later version adds its own.
        [Theory]
        [InlineData("1.0g", "0012F3026E99", 2.0)]
        [InlineData("1.0a", "000000000000", 1.0)]
        public void AnOldConfigDatIsConvertedOnce(string version, string address, double gearRatio)
        {
            try
            {
                // Once converted, Config.DAT is gone and Config.CONV exists, so a later start does
                // not convert the file again.
                Restart(OldConfig(version));
                Assert.False(File.Exists(Folder + "Configuration/Config.DAT"));
                Assert.True(File.Exists(Folder + "Configuration/Config.CONV"));
                Assert.Equal(0.3, SYS_Config.RollerDiameter);
                Assert.Equal(150.0, SYS_Config.SpeedMax_kph);
                Assert.Equal(3.1, SYS_Config.BedLength_Max);
                Assert.Equal(RESOLUTION_TYPE.coarse, SYS_Config.LoadResolution);
                Assert.Equal(address, SYS_Config.EDM_BluetoothAddress);
                Assert.Equal(gearRatio, SYS_Config.GearRatio);
            }
            finally
            {
                // Runs even when an assert fails, so the tests that follow start from the defaults
                // and not from the converted values.
                Restart(null);
            }
        }

        [Fact]
        public void AnUnknownConfigDatVersionIsNotConverted()
        {
            try
            {
                Restart(OldConfig("2.0"));
                // An unknown version leaves the roller at its default of 0.218 instead of taking
                // 0.3, yet Config.CONV is still written.
                Assert.Equal(0.218, SYS_Config.RollerDiameter);
                Assert.True(File.Exists(Folder + "Configuration/Config.CONV"));
            }
            finally
            {
                Restart(null);
            }
        }

        // Speed control and fans change only at the full feature level, and are kept when Back saves them.
        [Fact]
        public void Setup01ChangesSpeedControlAndFansAtTheFullFeatureLevel()
        {
            SYS_Config.ChangeFeatureLevel(SYS_Config.FeatureLevel_NONE);
            Program.Open("Button_Menu");
            Assert.Same(DSP.menuConfig_Setup01, DSP.currentMenu);
            // At the lowest feature level the fan button on Setup01 is disabled.
            Assert.False(DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Button_FanChange1"]].Enabled);

            SYS_Config.ChangeFeatureLevel(SYS_Config.FeatureLevel_ALL);
            // A redraw is needed before the enabled state follows the new feature level.
            DSP.redraw();
            Assert.True(DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Button_FanChange1"]].Enabled);
            // A single tap switches speed control to engine, and the requested speed changes to
            // rpm along with it.
            Program.Tap("Button_SpeedControlChange");
            Assert.Equal(SPEED_CONTROL_TYPE.engine, SYS_Config.SpeedControl);
            Assert.Equal(UNITS_TYPE.rpm, SYS_Data.CMS.requestedSpeed.WorkingUnits);
            // Each tap moves the fan mode on: first to off, then to auto.
            Program.Tap("Button_FanChange1");
            Assert.Equal(FAN_CONTROL_TYPE.STATE_off, SYS_Config.FanMode1);
            Program.Tap("Button_FanChange1");
            Assert.Equal(FAN_CONTROL_TYPE.STATE_auto, SYS_Config.FanMode1);
            // Return goes back to the main menu and saves, as the file reads that follow show.
            Program.Key(Keys.Return);
            Assert.Same(DSP.menuMain, DSP.currentMenu);
            Assert.Equal("engine", Saved("SpeedControl"));
            Assert.Equal("STATE_auto", Saved("FanMode1"));

            // Lowering the level forces speed control back to road and fan 1 back to STATE_PC in
            // memory.
            SYS_Config.ChangeFeatureLevel(SYS_Config.FeatureLevel_NONE);
            Assert.Equal(SPEED_CONTROL_TYPE.road, SYS_Config.SpeedControl);
            Assert.Equal(FAN_CONTROL_TYPE.STATE_PC, SYS_Config.FanMode1);
        }

        [Fact]
        public void Setup02ResolutionAndSoundsApplyAtOnceAndAreKept()
        {
            Program.Open("Button_Menu");
            Program.Tap("Button_NavSetup02");
            Assert.Same(DSP.menuConfig_Setup02, DSP.currentMenu);
            RESOLUTION_TYPE load = SYS_Config.LoadResolution;
            bool sounds = SYS_Config.AllowSounds;
            // The load resolution takes effect at once, and the requested load follows it before
            // anything is saved.
            Program.Tap("Button_LoadChange");
            Program.Tap("Button_AudibleChange");
            Assert.NotEqual(load, SYS_Config.LoadResolution);
            Assert.Equal(SYS_Config.LoadResolution, SYS_Data.CMS.requestedLoad.ResolutionType);
            Program.Tap("Button_Back");
            Assert.Equal(SYS_Config.LoadResolution, Saved("LoadResolution"));
            Assert.Equal(!sounds, Saved("AllowSounds"));
            // The original values are put back and saved, so the file matches what later tests
            // expect.
            SYS_Config.LoadResolution = load;
            SYS_Config.AllowSounds = sounds;
            SYS_Config.save();
        }

        // With the program's Bluetooth link open (the Microsoft stack), Setup03 shows the module's own address.
        [Fact]
        public void Setup03ShowsVersionAndAddresses()
        {
            TcpListener dyno = Program.BluetoothDyno();
            int oldModel = SYS_Config.Model_PDA;
            // This model makes the program use the Microsoft Bluetooth stack. The old model is
            // restored in finally.
            SYS_Config.Model_PDA = (int)SYS_Config.Model_PDA_Types.DAPTECH_2240;
            try
            {
                // Closing first means open always starts with no channel, so WaitFor can only
                // succeed once the new link is up.
                COM_Comms.instance().close();
                COM_Comms.instance().open(SYS_Config.ComsMethodTypes.BLUETOOTH);
                Assert.True(Program.WaitFor(() => COM_Comms.instance().CommsChannel != null));
                Program.Open("Button_Menu");
                Program.Tap("Button_NavSetup03");
                // The Setup03 label is filled in only on a redraw tick.
                Program.RedrawTimerTick();
                string page = DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Label_TextSetup03"]].Text;
                Assert.Contains(SYS_Version.ReleaseVersionString, page);
                Assert.Contains(CommandModule.Properties.Resources.CONFIG_TITLE_ClientBluetoothAddress + "\nBluetooth - ", page);
                // The address is shown in pairs of digits separated by colons, for example "00:12"
                // at the start of 0012F3026E99.
                Assert.Contains(SYS_Config.EDM_BluetoothAddress.Substring(0, 2) + ":" + SYS_Config.EDM_BluetoothAddress.Substring(2, 2), page);
            }
            finally
            {
                COM_Comms.instance().close();
                dyno.Stop();
                Environment.SetEnvironmentVariable("BLUETOOTH_SPP_ENDPOINT", null);
                SYS_Config.Model_PDA = oldModel;
            }
        }

        /// <summary>
        /// The Exit page is a keypad; its input decides whether the program exits or takes a new
        /// dyno address.
        /// </summary>
        private void OpenKeypad()
        {
            Program.Open("Button_Menu");
            Program.Tap("Button_NavExit");
            Assert.Same(DSP.menuConfig_Exit, DSP.currentMenu);
        }

        private static void Type(string keys)
        {
            // Each character taps a button named after it, so a hex address needs buttons for its
            // letters as well as its digits.
            foreach (char key in keys) Program.Tap("Button_NavKey" + key);
        }

        // Up from Setup01 in the right-hand column goes round to Exit, as on the other pages.
        [Fact]
        public void KeypadColumnGoesRoundFromSetup01ToExit()
        {
            OpenKeypad();
            Program.Tap("Button_NavKey1");
            foreach (Keys key in new[] { Keys.Up, Keys.Right, Keys.Right, Keys.Up }) Program.Key(key);   // 1, Del, Ok, Setup01, Exit
            Assert.Equal("Button_NavExit", DSP.menuConfig_Exit.currentButton.Name);
        }

        [Fact]
        public void KeypadIgnoresAWrongCodeAndDeletes()
        {
            // The code plus one, for example "123417" when the code is "16". Since the code always
            // has two digits, this string is always six characters long.
            string wrong = "1234" + (int.Parse(ExitCode) + 1);
            OpenKeypad();
            Type(wrong);
            Program.Tap("Button_NavKeyOk");
            Assert.True(SYS_Display.AppRunning);
            Program.Tap("Button_NavKeyDel");
            // A wrong code does not clear the input, so Del removes only the last character and
            // leaves five.
            Assert.Equal(wrong.Substring(0, 5), DSP.menuConfig_Exit.inputString);
        }

        [Fact]
        public void KeypadSetsTheDynoAddressWithTheCode()
        {
            string old = SYS_Config.EDM_BluetoothAddress;
            OpenKeypad();
            // Twelve hex digits followed by the code set the dyno address, and the program keeps
            // running.
            Type("0012F3ABCDEF" + ExitCode);
            Program.Tap("Button_NavKeyOk");
            Assert.Equal("0012F3ABCDEF", SYS_Config.EDM_BluetoothAddress);
            Assert.True(SYS_Display.AppRunning);
            SYS_Config.EDM_BluetoothAddress = old;
        }

        [Fact]
        public void KeypadCodeExitsTheProgram()
        {
            OpenKeypad();
            Type("1234" + ExitCode);
            Program.Tap("Button_NavKeyOk");
            Assert.False(SYS_Display.AppRunning);
            // Exiting with the code also removes the boot-check file.
            Assert.False(File.Exists(SYS_Config.BootCheckFullPath.Replace('\\', '/')));
        }

        [Fact]
        public void KeypadOkExitsAtOnceInDemoMode()
        {
            OpenKeypad();
            SYS_Config.DEMO_MODE = true;
            Program.Tap("Button_NavKeyOk");
            // Demo mode is turned off and saved before the assert, so a failing assert does not
            // leave it switched on for the other tests.
            SYS_Config.DEMO_MODE = false;
            SYS_Config.save();
            Assert.False(SYS_Display.AppRunning);
        }

        [Fact]
        public void ExitCheckFileExitsTheProgram()
        {
            // A comms timer tick that finds this file ends the program and deletes the file.
            File.WriteAllText(Folder + "ExitCheck.TXT", "");
            Program.CommsTimerTick();
            Assert.False(SYS_Display.AppRunning);
            Assert.False(File.Exists(Folder + "ExitCheck.TXT"));
        }

        // Four starts that died early are let through, the fifth is refused, the sixth starts counting again.
        [Fact]
        public void BootCheckRefusesTheFifthStartThatDiedEarly()
        {
            // Passing true resets the count of early deaths; the test ends with another reset,
            // which also removes BootCheck.TXT.
            SYS_Config.bootCheck(true);
            for (int start = 1; start <= 4; start++) Assert.True(SYS_Config.bootCheck(false));
            Assert.False(SYS_Config.bootCheck(false));
            Assert.True(SYS_Config.bootCheck(false));
            SYS_Config.bootCheck(true);
            Assert.False(File.Exists(Folder + "BootCheck.TXT"));
        }

        // A power message posted into the coredll stand-in's queue, a FIFO beside the program.
        private static void Post(string powerState)
        {
            // FileMode.Open needs the queue to exist already; each message is the power state on a
            // line of its own.
            using (StreamWriter queue = new StreamWriter(new FileStream(Folder + "Test.msgq", FileMode.Open, FileAccess.Write))) queue.Write(powerState + "\n");
        }

        // A suspend with no link (no comms channel) stops comms; the resume brings back the main menu and reopens them.
        [Fact]
        public void SuspendStopsCommsAndResumeBringsBackTheMainMenuAndTheLink()
        {
            TcpListener dyno = Program.BluetoothDyno();
            try
            {
                Program.Open("Button_Load");
                Post("0x400000");
                Assert.True(Program.WaitFor(() => MainForm.DeviceTurnOffRequest));
                // After the suspend request, a comms tick must not connect: after 500 ms no
                // connection is waiting at the listener.
                Program.CommsTimerTick();
                Thread.Sleep(500);
                Assert.False(dyno.Pending());

                Post("0x200000");
                Assert.True(Program.WaitFor(() => SYS_Power.PoweredOn));
                // The redraw tick brings the main menu back in place of the Load page that was
                // open before.
                Program.RedrawTimerTick();
                Assert.Same(DSP.menuMain, DSP.currentMenu);
                Program.CommsTimerTick();
                // Pending is polled until the reopened link reaches the listener.
                Assert.True(Program.WaitFor(dyno.Pending));
            }
            finally
            {
                COM_Comms.instance().close();
                dyno.Stop();
                Environment.SetEnvironmentVariable("BLUETOOTH_SPP_ENDPOINT", null);
            }
        }

        /// <summary>
        /// POSIX dup and dup2 from libc are used to point file descriptor 2, standard error, at a
        /// file for a moment.
        /// </summary>
        [DllImport("libc")] private static extern int dup(int fd);
        [DllImport("libc")] private static extern int dup2(int fd, int fd2);

        // Sound.Play hands the sound's file to PlaySoundW, whose stand-in names it on standard error.
        private static string Played(bool allowSounds)
        {
            // Standard error is saved with dup, moved onto the temporary file for the single Play
            // call, then put back with dup2. AllowSounds is always left true afterwards, whatever
            // it was before.
            SYS_Config.AllowSounds = allowSounds;
            string capture = Path.GetTempFileName();
            int stderr = dup(2);
            using (FileStream file = new FileStream(capture, FileMode.Create))
            {
                dup2((int)file.SafeFileHandle.DangerousGetHandle(), 2);
                Sound.Play(Sound.WAV_SnapShot, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
                dup2(stderr, 2);
            }
            SYS_Config.AllowSounds = true;
            return File.ReadAllText(capture);
        }

        [Fact]
        public void SoundsPlayOnlyWhenAllowed()
        {
            Assert.Equal("PlaySoundW " + SYS_Config.SoundsFullPath + "SnapShot.wav\n", Played(true));
            // With sounds not allowed, nothing at all is written to standard error.
            Assert.Equal("", Played(false));
        }
    }
}
