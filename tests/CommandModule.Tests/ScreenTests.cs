/*
 * These tests drive each screen the way its keys and taps do, through Program's Open, Key, Tap and
 * HWKeyTimerTick helpers. After each step they check which menu is current, the requested values
 * in SYS_Data, and what PacketFactory would send at that moment. All tests share one display and
 * the static SYS_Data and SYS_Config state, so the constructor resets that state before each test.
 * Sent and DigitalInputs read a packet's 16-bit value. Some asserts call DigitalInputs repeatedly,
 * and each call counts as one send cycle for the one-shot bits.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace CommandModule.Tests
{
    // Each screen's job, driven through its own event handlers as a person's keys and taps drive it.
    public class ScreenTests
    {
        /// <summary>
        /// The display comes from Program and is shared by every test, so its current menu carries
        /// over from one test to the next unless the constructor resets it.
        /// </summary>
        private readonly SYS_Display DSP = Program.Display;

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every one. It turns the
        /// 4WD bed on, clears the transmission, shootout, bed request and wheelbase request, and
        /// reactivates the main menu, so every test starts from the same screen.
        /// </summary>
        public ScreenTests()
        {
            SYS_Config.IsA4wdBed = true;
            SYS_Data.DState.PC_TransmissionType = TRANSMISSIONS.Unknown;
            SYS_Data.DState.PC_ShootoutMode = SYS_PCShootoutMode.Unknown;
            SYS_Data.DState.BED_RequestedPosition = 0;
            SYS_Data.CMS.requestedMode.WheelbaseUpdateRequested = SYS_ModeUnit.SYS_WheelbaseUpdateMode.Update_Disabled;
            DSP.currentMenu.activateMenu(DSP.menuMain);
        }

        /// <summary>
        /// Reads payload bytes 2 and 3 as a little-endian value: bytes 0xa0 and 0x0f give 0x0fa0,
        /// which is 4000.
        /// </summary>
        private static ushort Sent(CanPacket packet)
        {
            return (ushort)(packet.Payload[2] + (packet.Payload[3] << 8));
        }

        /// <summary>
        /// Builds a fresh packet on every call, so a test that calls this several times sees one
        /// send cycle per call.
        /// </summary>
        private static ushort DigitalInputs()
        {
            return Sent(PacketFactory.createDigitalInputsPacket());
        }

        [Fact]
        public void MainArrowsMoveTheHighlightAndEnterOpensIt()
        {
            // Opening Brake and returning from it puts the main menu's highlight on a known
            // button, so the arrows that follow start from a fixed place.
            Program.Open("Button_Brake");
            Program.Key(Keys.Return);
            Program.Key(Keys.Right);
            Assert.Equal("Button_Advanced", DSP.menuMain.currentButton.Name);
            Program.Key(Keys.Down);
            Assert.Equal("Button_Handsfree", DSP.menuMain.currentButton.Name);
            Program.Key(Keys.Enter);
            Assert.Same(DSP.menuHandsfree, DSP.currentMenu);
        }

        [Fact]
        public void BrakeRequestsTheStopAndShowsThePitBrakeState()
        {
            Program.Open("Button_Brake");
            Assert.Same(DSP.menuBrake, DSP.currentMenu);
            // The stop bit is sent for as long as the Brake screen is open.
            Assert.NotEqual(0, DigitalInputs() & Can_CMD_USER_Bits.BTN_STOP_PRESSED);
            // Flips the pit brake state between Active and Requested so the redraw sees a change.
            // The assert that follows shows the redraw clears the changed flag.
            SYS_Data.DState.PIT_BrakeState = SYS_Data.DState.PIT_BrakeState == SYS_DynoState.brakeStates.Active ? SYS_DynoState.brakeStates.Requested : SYS_DynoState.brakeStates.Active;
            DSP.redraw();
            Assert.False(SYS_Data.DState.PIT_BrakeState_Changed);
            Program.Key(Keys.Return);
            Assert.Same(DSP.menuMain, DSP.currentMenu);
            // Leaving the screen drops the stop bit.
            Assert.Equal(0, DigitalInputs() & Can_CMD_USER_Bits.BTN_STOP_PRESSED);
        }

        [Fact]
        public void HelpGoesBack()
        {
            Program.Open("Button_Help");
            Assert.Same(DSP.menuHelp, DSP.currentMenu);
            Program.Tap("Button_Back");
            Assert.Same(DSP.menuMain, DSP.currentMenu);
        }

        [Fact]
        public void LoadArrowsStepTheRequestedLoadThatIsSent()
        {
            Program.Open("Button_Load");
            SYS_Unit load = SYS_Data.CMS.requestedLoad;
            // An off-grid value shows how an arrow snaps to the grid.
            load.BaseValue = 12.3;
            Program.Key(Keys.Up);
            // The first Up rounds up to the next multiple of LargeInc. With a LargeInc of 5, 12.3
            // becomes 15.
            Assert.Equal(Math.Ceiling(12.3 / load.LargeInc) * load.LargeInc, load.BaseValue);
            Program.Key(Keys.Up);
            Program.Key(Keys.Left);
            // The second Up adds a LargeInc and Left takes off a SmallInc: with 5 and 0.1, that is
            // 15 + 5 - 0.1 = 19.9. Rounding to one place removes floating-point error from the
            // expected value.
            double expected = Math.Round(Math.Ceiling(12.3 / load.LargeInc) * load.LargeInc + load.LargeInc - load.SmallInc, 1);
            Assert.Equal(expected, load.BaseValue);
            // The knob packet carries the load in tenths, so 19.9 is sent as 199.
            Assert.Equal((ushort)(expected * 10), Sent(PacketFactory.createKnobPacket()));
            // While the Load screen is open, ramp hold is requested.
            Assert.Equal(Can_CMD_USER_Bits.RAMP_HOLD, DigitalInputs() & Can_CMD_USER_Bits.RAMP_HOLD);
        }

        [Fact]
        public void SpeedArrowsStepTheRequestedSpeedThatIsSent()
        {
            Program.Open("Button_Speed");
            Assert.Same(DSP.menuSpeed, DSP.currentMenu);
            SYS_Unit speed = SYS_Data.CMS.requestedSpeed;
            double before = speed.BaseValue;
            Program.Key(Keys.Right);
            // Right adds one SmallInc, rounded to the unit's decimal places.
            Assert.Equal(Math.Round(before + speed.SmallInc, speed.DecimalPlaces), speed.BaseValue);
            // The knob packet sends rpm as a whole number and other speed units in tenths.
            Assert.Equal(SYS_Config.SpeedUnits == UNITS_TYPE.rpm ? (ushort)speed.BaseValue : (ushort)(speed.BaseValue * 10), Sent(PacketFactory.createKnobPacket()));
        }

        [Fact]
        public void BalanceOpensFromLoadOnA4wdBedAndReturnsThere()
        {
            Program.Open("Button_Load");
            // Execute opens Balance from Load only because the constructor set IsA4wdBed.
            Program.Key(Keys.Execute);
            Assert.Same(DSP.menuBalance, DSP.currentMenu);
            Program.Key(Keys.Up);
            Assert.True(SYS_Data.CMS.requestedMode.ManualBalanceRequested);
            double balance = SYS_Data.CMS.requestedBalance.BaseValue;
            Assert.True(balance > 0);
            // The balance is sent negated and in tenths, as a signed value in the unsigned field.
            // A balance of 1.5 becomes -15, which is sent as 0xFFF1.
            Assert.Equal((ushort)(short)Math.Round(balance * -10), Sent(PacketFactory.create4WDBalancePacket()));
            Program.Key(Keys.Return);
            // Return from Balance goes back to Load, not to the main menu.
            Assert.Same(DSP.menuLoad, DSP.currentMenu);
        }

        // A unit keeps its value within its limits, which are in its working units, and shows six characters.
        [Fact]
        public void UnitValueStaysWithinItsLimits()
        {
            SYS_Unit speed = new SYS_Unit(UNITS_TYPE.revsps, UNITS_TYPE.kph, 100, 1, 200, 5, 0.5, 5, 1, 10, RESOLUTION_TYPE.coarse);
            // The asserts show limits of 5 and 200 kph, so 250 is cut to 200.
            speed.SetTo(UNITS_TYPE.kph, 250);
            Assert.Equal(200.0, speed.BaseValue);
            speed.SetTo(UNITS_TYPE.kph, 1);
            Assert.Equal(5.0, speed.BaseValue);
            // The value is padded to six characters with one decimal place.
            Assert.Equal("   5.0", speed.ToString());
            speed.SetUnits(UNITS_TYPE.mph, 3, 10, 0.2, 2.5, 1, 10);
            // After the switch to mph, the stored value is converted: 5 kph is about 3.107 mph,
            // shown as 3.1.
            Assert.Equal(3.1, speed.BaseValue);
            Assert.Equal(10, speed.LargeInc);
        }

        // A locked 4WD balances in percent, shown without decimals so that a four digit value keeps its sign.
        [Fact]
        public void LockedBalanceShowsWholePercentWithItsSign()
        {
            SYS_Data.DState.PC_TransmissionType = TRANSMISSIONS.Locked_4WD;
            Program.Open("Button_Load");
            Program.Key(Keys.Execute);
            // Eleven Down steps show as -1100 with no decimals, so the sign still fits in six
            // characters.
            for (int step = 0; step < 11; step++) Program.Key(Keys.Down);
            Assert.Equal(" -1100", SYS_Data.CMS.requestedBalance.ToString());
            // For -1100 the packet carries 110: the sign is flipped and the value is one tenth of
            // what is shown.
            Assert.Equal(110, Sent(PacketFactory.create4WDBalancePacket()));
        }

        [Fact]
        public void HandsfreeIsRequestedWhileTheScreenIsOpen()
        {
            Program.Open("Button_Handsfree");
            // The HFR mode word changes as soon as the screen opens and changes again once it is
            // left.
            Assert.Equal(0xA500, Sent(PacketFactory.createHFRModePacket()));
            Program.Key(Keys.Return);
            Assert.Equal(0x5050, Sent(PacketFactory.createHFRModePacket()));
        }

        [Fact]
        public void BasicStateButtonStepsThroughTheRunAndBackWaitsForTheStart()
        {
            Program.Open("Button_Basic");
            // Basic always opens at LoadOffStart.
            Assert.Equal(MENU_Basic.MENU_POSITION.LoadOffStart, DSP.menuBasic.menuPosition);
            // Each entry pairs the position reached by one Up with the mode that it requests. The
            // fifth Up wraps from LoadOffEnd back to LoadHoldStart.
            UNITS_Mode[] modes = { UNITS_Mode.rampHold, UNITS_Mode.rampUp, UNITS_Mode.rampHold, UNITS_Mode.noLoad, UNITS_Mode.rampHold };
            MENU_Basic.MENU_POSITION[] positions = { MENU_Basic.MENU_POSITION.LoadHoldStart, MENU_Basic.MENU_POSITION.RampUp, MENU_Basic.MENU_POSITION.LoadHoldEnd,
                                                     MENU_Basic.MENU_POSITION.LoadOffEnd, MENU_Basic.MENU_POSITION.LoadHoldStart };
            for (int step = 0; step < modes.Length; step++)
            {
                Program.Key(Keys.Up);
                Assert.Equal(positions[step], DSP.menuBasic.menuPosition);
                Assert.Equal(modes[step], SYS_Data.CMS.requestedMode.Mode);
            }
            // Return from LoadHoldStart keeps the Basic screen. As the test name says, Back waits
            // for the start position.
            Program.Key(Keys.Return);
            Assert.Same(DSP.menuBasic, DSP.currentMenu);

            // Execute opens the ramp rate, where Right adds exactly one RampRateSmallInc and
            // Return goes back to Basic.
            Program.Key(Keys.Execute);
            Assert.Same(DSP.menuRate, DSP.currentMenu);
            double rate = SYS_Data.CMS.requestedRampRate.BaseValue;
            Program.Key(Keys.Right);
            Assert.Equal(rate + SYS_Config.RampRateSmallInc, SYS_Data.CMS.requestedRampRate.BaseValue);
            Program.Key(Keys.Return);
            Assert.Same(DSP.menuBasic, DSP.currentMenu);
        }

        // Advanced starts in NoLoad; ramps are reached through Hold; Back works only from NoLoad.
        [Fact]
        public void AdvancedMovesAlongItsControlMatrix()
        {
            Program.Open("Button_Advanced");
            Assert.Same(DSP.menuAdvanced, DSP.currentMenu);
            // Opening Advanced requests NoLoad at once.
            Assert.Equal(UNITS_Mode.noLoad, SYS_Data.CMS.requestedMode.Mode);
            Program.Key(Keys.Up);
            Assert.Equal("Button_NoLoad", DSP.menuAdvanced.currentButton);
            // Left from NoLoad moves to Hold, the only way on to the ramps.
            Program.Key(Keys.Left);
            Assert.Equal(UNITS_Mode.rampHold, SYS_Data.CMS.requestedMode.Mode);
            Program.Tap("Button_RampUp");
            Assert.Equal(UNITS_Mode.rampUp, SYS_Data.CMS.requestedMode.Mode);
            // Ramping up sends both the hold bit and the up bit.
            Assert.Equal(Can_CMD_USER_Bits.RAMP_HOLD | Can_CMD_USER_Bits.RAMP_UP, DigitalInputs() & (Can_CMD_USER_Bits.RAMP_HOLD | Can_CMD_USER_Bits.RAMP_UP));
            // Return is ignored away from NoLoad.
            Program.Key(Keys.Return);
            Assert.Same(DSP.menuAdvanced, DSP.currentMenu);
            Program.Key(Keys.Down);
            Assert.Equal(UNITS_Mode.rampDown, SYS_Data.CMS.requestedMode.Mode);
            // Right goes back to NoLoad, the one place from which Return leaves for the main menu.
            Program.Key(Keys.Right);
            Program.Key(Keys.Return);
            Assert.Same(DSP.menuMain, DSP.currentMenu);
        }

        [Fact]
        public void SetBedShortensLengthensAndGoesToTheTarget()
        {
            // Shortening requires the current position to be within range, and the target that
            // Execute moves to comes from PC_TargetPosition.
            SYS_Data.DState.BED_CurrentPosition_OutOfRange = SYS_DynoState.OutOfRangeStates.Within;
            SYS_Data.DState.PC_TargetPosition = 2.8;
            Program.Open("Button_SetBed");
            Program.Key(Keys.Up);
            Assert.Equal(SYS_Config.BedLength_Min, SYS_Data.DState.BED_RequestedPosition);
            Program.Tap("Button_Lengthen");
            Assert.Equal(SYS_Config.BedLength_Max, SYS_Data.DState.BED_RequestedPosition);
            Program.Key(Keys.Execute);
            Assert.Equal(2.8, SYS_Data.DState.BED_RequestedPosition);
            // The position packet is sent in thousandths: 2.8 becomes 2800.
            Assert.Equal(2800, Sent(PacketFactory.createRequestedPositionPacket()));
            Assert.Equal(Can_CMD_USER_Bits.SET_BED, DigitalInputs() & Can_CMD_USER_Bits.SET_BED);
        }

        [Fact]
        public void SetBedWillNotShortenABedBelowItsRange()
        {
            SYS_Data.DState.BED_CurrentPosition_OutOfRange = SYS_DynoState.OutOfRangeStates.Below;
            Program.Open("Button_SetBed");
            Program.Key(Keys.Up);
            // A bed below its range keeps the zero request set by the constructor.
            Assert.Equal(0.0, SYS_Data.DState.BED_RequestedPosition);
        }

        [Fact]
        public void GraphClearNeedsYesTwiceAndNoLeavesTheGraph()
        {
            // The request counter is cleared so the checks below start from zero.
            SYS_Data.CMS.requestedMode.GraphClearRequested = 0;
            Program.Key(Keys.Space);
            Assert.Same(DSP.menuGraph_Clear, DSP.currentMenu);
            Program.Tap("Button_Yes");
            // One Yes asks for confirmation but requests nothing yet.
            Assert.Equal(0, SYS_Data.CMS.requestedMode.GraphClearRequested);
            Program.Tap("Button_No");
            Assert.Same(DSP.menuMain, DSP.currentMenu);
            Assert.Equal(0, SYS_Data.CMS.requestedMode.GraphClearRequested);

            Program.Key(Keys.Space);
            Program.Tap("Button_Yes");
            Program.Tap("Button_Yes");
            Assert.Same(DSP.menuMain, DSP.currentMenu);
            // A confirmed clear sets the bit for exactly three packets, and the next packet has it
            // clear.
            for (int cycle = 0; cycle < 3; cycle++) Assert.Equal(Can_CMD_USER_Bits.GRAPH_CLEAR, DigitalInputs() & Can_CMD_USER_Bits.GRAPH_CLEAR);
            Assert.Equal(0, DigitalInputs() & Can_CMD_USER_Bits.GRAPH_CLEAR);
        }

        [Fact]
        public void SnapRequestsThreeCyclesOfTheSnapshotBit()
        {
            Program.Open("Button_Load");
            Program.Tap("Button_Snap");
            // A snap behaves like a graph clear: three cycles with the bit set, then off.
            for (int cycle = 0; cycle < 3; cycle++) Assert.Equal(Can_CMD_USER_Bits.SNAPSTHOT_SAVE, DigitalInputs() & Can_CMD_USER_Bits.SNAPSTHOT_SAVE);
            Assert.Equal(0, DigitalInputs() & Can_CMD_USER_Bits.SNAPSTHOT_SAVE);
        }

        // The hardware keys as SYS_Keyboard polls them from the display: a key counts once when it goes down.
        [Fact]
        public void KeyboardSeesAHeldKeyOnceAndTheOkKeyComingUp()
        {
            SYS_Keyboard keyboard = new SYS_Keyboard((int)SYS_Config.Model_PDA_Types.DAPTECH_2240);
            // The first update records a baseline with no keys down.
            keyboard.update();
            // xdotool sends key events to the display the keyboard polls. As the asserts show, F2
            // and F6 read as the right soft key and OK.
            Process.Start("xdotool", "keydown F2 keydown F6").WaitForExit();
            keyboard.update();
            Assert.True(keyboard.isKeyPressed(SYS_Keyboard.AllowedKeys.RightSoftkey));
            Assert.True(keyboard.isKeyPressed(SYS_Keyboard.AllowedKeys.OKkey));
            Assert.False(keyboard.isKeyPressed(SYS_Keyboard.AllowedKeys.LeftSoftKey));
            // A second update while the keys are still held reports no new press.
            keyboard.update();
            Assert.False(keyboard.isKeyPressed(SYS_Keyboard.AllowedKeys.RightSoftkey));
            Process.Start("xdotool", "keyup F2 keyup F6").WaitForExit();
            keyboard.update();
            // Releasing OK is reported once as a separate just-up key.
            Assert.True(keyboard.isKeyPressed(SYS_Keyboard.AllowedKeys.OKkeyJustUp));
        }

        // A hardware key pressed for one tick of MainForm's key timer.
        private static void Press(string key)
        {
            Process.Start("xdotool", "keydown " + key).WaitForExit();
            // The key is down for exactly one tick, so the tick sees it only once.
            Program.HWKeyTimerTick();
            Process.Start("xdotool", "keyup " + key).WaitForExit();
        }

        // The left soft key opens Graph clear, the right one snaps, the Windows key swaps the PC's screens.
        [Fact]
        public void HardwareKeysClearTheGraphSnapAndSwapScreens()
        {
            // A first tick with no key down sets the baseline that Press's key-downs are compared
            // against.
            Program.HWKeyTimerTick();
            Press("F1");
            Assert.Same(DSP.menuGraph_Clear, DSP.currentMenu);
            Press("F2");
            Press("Super_L");
            // After the F2 press, the Super_L press and its tick, one digital inputs packet
            // carries both the snapshot bit and the swap bit.
            Assert.Equal(Can_CMD_USER_Bits.SNAPSTHOT_SAVE | Can_CMD_USER_Bits.SCREEN_SWAP, DigitalInputs() & (Can_CMD_USER_Bits.SNAPSTHOT_SAVE | Can_CMD_USER_Bits.SCREEN_SWAP));
        }
    }
}
