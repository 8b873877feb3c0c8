/*
 * Handles keypad and click input for the first configuration setup page. KeyDown turns arrow keys
 * into cursor moves through the menu's controlMatrix and turns Execute into a MouseClick on the
 * highlighted button, so both input paths meet in MouseClick, which dispatches on the PictureBox
 * name to the activate_ methods. Those methods either change settings in SYS_Config and SYS_Data,
 * then redraw the page's status and reload its button timer, or switch to another menu. Every
 * handler works through the shared DSP display state, and KeyDown and the Back and navigation
 * actions act only while this page is the current menu.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace CommandModule
{
    class EVENT_Config_Setup01 : EVENT_Base
    {
        #region Constructor
        /// <summary>
        /// Keeps the display in the DSP field inherited from EVENT_Base; every handler below reads
        /// menus, controls and the cursor through it.
        /// </summary>
        public EVENT_Config_Setup01(SYS_Display DSP)
        {
            this.DSP = DSP;
        }
        #endregion

        #region Events
        /// <summary>
        /// Key releases are ignored on this page; all keypad handling happens in KeyDown.
        /// </summary>
        public override void KeyUp(object sender, KeyEventArgs e)
        {
        }

        public override void KeyDown(object sender, KeyEventArgs e)
        {
            // Keys are ignored unless this page is the current menu, so the handler does nothing
            // while another menu is displayed.
            if (DSP.currentMenu == DSP.menuConfig_Setup01)
            {
                switch (e.KeyCode)
                {
                    // Return acts as the Back button: settings are saved and the main menu is
                    // shown.
                    case Keys.Return:
                        activate_BackButton(); e.Handled = true; break;
                    // Execute presses whatever button the cursor is on by passing that PictureBox
                    // to MouseClick as the sender, so keypad and touch share one code path.
                    case Keys.Execute:
                        MouseClick(DSP.menuConfig_Setup01.currentButton, new EventArgs()); e.Handled = true; break;
                    // Each arrow builds a lookup key from the highlighted button's name plus the
                    // direction, for example Button_Back plus Up gives Button_BackUp;
                    // controlMatrix maps that to the key of the neighbouring control in
                    // mainForm.Controls, which becomes the new current button before
                    // moveMenuCursor redraws the cursor.
                    case Keys.Up:
                        DSP.menuConfig_Setup01.currentButton = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix[DSP.menuConfig_Setup01.currentButton.Name + "Up"]];
                        DSP.moveMenuCursor(); Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME); e.Handled = true; break;
                    case Keys.Down:
                        DSP.menuConfig_Setup01.currentButton = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix[DSP.menuConfig_Setup01.currentButton.Name + "Down"]];
                        DSP.moveMenuCursor(); Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME); e.Handled = true; break;
                    case Keys.Left:
                        DSP.menuConfig_Setup01.currentButton = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix[DSP.menuConfig_Setup01.currentButton.Name + "Left"]];
                        DSP.moveMenuCursor(); Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME); e.Handled = true; break;
                    case Keys.Right:
                        DSP.menuConfig_Setup01.currentButton = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix[DSP.menuConfig_Setup01.currentButton.Name + "Right"]];
                        DSP.moveMenuCursor(); Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME); e.Handled = true; break;
                    // Select and Print are accepted but do nothing, and e.Handled stays false for
                    // them.
                    case Keys.Select:
                    case Keys.Print:
                        break;
                }
            }
        }

        /// <summary>
        /// Dispatches on the Name of the sender, which must be a PictureBox or the cast throws;
        /// names without a case are ignored. KeyDown calls this for Execute, so it runs for both
        /// clicks and keypad presses.
        /// </summary>
        public void MouseClick(object sender,EventArgs e)
        {
            switch(((PictureBox)sender).Name)
            {
                #region Back button
                case "Button_Back":
                    activate_BackButton();
                    break;
                #endregion
                #region Snap button
                case "Button_Snap":
                    MENU_Base.snapButtonPressed();
                    break;
                #endregion

                #region Setup 01 Button
                case "Button_NavSetup01":
                    activate_Setup01Button();
                    break;
                #endregion
                #region Setup 02 Button
                case "Button_NavSetup02":
                    activate_Setup02Button();
                    break;
                #endregion
                #region Setup 03 Button
                case "Button_NavSetup03":
                    activate_Setup03Button();
                    break;
                #endregion
                #region Exit Button
                case "Button_NavExit":
                    activate_ExitButton();
                    break;
                #endregion

                #region Speed Control Change Button
                case "Button_SpeedControlChange":
                    activate_SpeedControlChangeButton();
                    break;
                #endregion

                #region Fan 1 Change Button
                case "Button_FanChange1":
                    activate_FanChangeButton1();
                    break;
                #endregion
                #region Fan 2 Change Button
                case "Button_FanChange2":
                    activate_FanChangeButton2();
                    break;
                #endregion
            }
        }
        #endregion

        #region Actions
        /// <summary>
        /// Toggles speed control between road and engine mode and reconfigures requestedSpeed to
        /// match. Going to engine mode switches to the rpm limits and resets the request to 3000
        /// rpm, but only when the request is not already in rpm; going back to road mode always
        /// resets the request to 100 in SpeedUnits with one decimal place.
        /// </summary>
        void activate_SpeedControlChangeButton()
        {
            Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
            switch (SYS_Config.SpeedControl)
            {
                case SPEED_CONTROL_TYPE.road:
                    SYS_Config.SpeedControl = SPEED_CONTROL_TYPE.engine;
                    
                    // If requestedSpeed is already in rpm, its limits, precision and value are
                    // left as they are.
                    if (SYS_Data.CMS.requestedSpeed.CoreUnits!=UNITS_TYPE.rpm)
                    {
                        // The active limits and increments are copied from their rpm counterparts
                        // before SetUnits, because SetUnits receives SYS_Config.SpeedMin and
                        // SpeedMax; reversing the order would pass the previous range.
                        SYS_Config.SpeedMax = SYS_Config.SpeedMax_rpm;
                        SYS_Config.SpeedMin = SYS_Config.SpeedMin_rpm;
                        SYS_Config.SpeedFineLargeInc = SYS_Config.SpeedFineLargeInc_rpm;
                        SYS_Config.SpeedFineSmallInc = SYS_Config.SpeedFineSmallInc_rpm;
                        SYS_Config.SpeedCoarseLargeInc = SYS_Config.SpeedCoarseLargeInc_rpm;
                        SYS_Config.SpeedCoarseSmallInc = SYS_Config.SpeedCoarseSmallInc_rpm;

                        // Engine speed is kept as whole rpm, so precision drops to zero decimal
                        // places before the units and the 3000 rpm start value are applied.
                        SYS_Data.CMS.requestedSpeed.DecimalPlaces = 0;
                        SYS_Data.CMS.requestedSpeed.SetUnits(UNITS_TYPE.rpm, SYS_Config.SpeedMin, SYS_Config.SpeedMax, SYS_Config.SpeedFineSmallInc_rpm, SYS_Config.SpeedFineLargeInc_rpm, SYS_Config.SpeedCoarseSmallInc_rpm, SYS_Config.SpeedCoarseLargeInc_rpm);
                        SYS_Data.CMS.requestedSpeed.SetTo(UNITS_TYPE.rpm, 3000);
                    }
                    break;
                case SPEED_CONTROL_TYPE.engine:
                    SYS_Config.SpeedControl = SPEED_CONTROL_TYPE.road;
                    
                    // SpeedUnitsGlobalChange is only called when the request's units differ from
                    // the configured road units.
                    if (SYS_Data.CMS.requestedSpeed.CoreUnits!=SYS_Config.SpeedUnits)
                        SYS_Config.SpeedUnitsGlobalChange(SYS_Config.SpeedUnits);
                    
                    // Road speed uses one decimal place and restarts at 100 in the configured
                    // units, whether or not a unit change happened.
                    SYS_Data.CMS.requestedSpeed.DecimalPlaces = 1;
                    SYS_Data.CMS.requestedSpeed.SetTo(SYS_Config.SpeedUnits, 100);
                    break;
            }

            // Whichever branch ran, the speed control status is redrawn and its button timer
            // reloaded with MENU_Base.BUTTON_TIMER_Reload.
            DSP.menuConfig_Setup01.update_SpeedControlStatus();
            DSP.menuConfig_Setup01.SpeedControlChangeTimer = MENU_Base.BUTTON_TIMER_Reload;
        }

        /// <summary>
        /// Advances fan 1 through a fixed cycle of off, auto, on, PC and back to off; for example
        /// two presses starting from off leave it on. The new mode is passed to the page to redraw
        /// and the button timer is reloaded.
        /// </summary>
        void activate_FanChangeButton1()
        {
            Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
            switch (SYS_Config.FanMode1)
            {
                case FAN_CONTROL_TYPE.STATE_off:
                    SYS_Config.FanMode1 = FAN_CONTROL_TYPE.STATE_auto;
                    break;
                case FAN_CONTROL_TYPE.STATE_auto:
                    SYS_Config.FanMode1 = FAN_CONTROL_TYPE.STATE_on;
                    break;
                case FAN_CONTROL_TYPE.STATE_on:
                    SYS_Config.FanMode1 = FAN_CONTROL_TYPE.STATE_PC;
                    break;
                case FAN_CONTROL_TYPE.STATE_PC:
                    SYS_Config.FanMode1 = FAN_CONTROL_TYPE.STATE_off;
                    break;
            }

            DSP.menuConfig_Setup01.update_FanStatus1(SYS_Config.FanMode1);
            DSP.menuConfig_Setup01.FanChangeTimer1 = MENU_Base.BUTTON_TIMER_Reload;
        }

        /// <summary>
        /// Same four-step cycle as activate_FanChangeButton1, applied to FanMode2 and the second
        /// fan status.
        /// </summary>
        void activate_FanChangeButton2()
        {
            Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
            switch (SYS_Config.FanMode2)
            {
                case FAN_CONTROL_TYPE.STATE_off:
                    SYS_Config.FanMode2 = FAN_CONTROL_TYPE.STATE_auto;
                    break;
                case FAN_CONTROL_TYPE.STATE_auto:
                    SYS_Config.FanMode2 = FAN_CONTROL_TYPE.STATE_on;
                    break;
                case FAN_CONTROL_TYPE.STATE_on:
                    SYS_Config.FanMode2 = FAN_CONTROL_TYPE.STATE_PC;
                    break;
                case FAN_CONTROL_TYPE.STATE_PC:
                    SYS_Config.FanMode2 = FAN_CONTROL_TYPE.STATE_off;
                    break;
            }

            DSP.menuConfig_Setup01.update_FanStatus2(SYS_Config.FanMode2);
            DSP.menuConfig_Setup01.FanChangeTimer2 = MENU_Base.BUTTON_TIMER_Reload;
        }

        /// <summary>
        /// Leaves the page for the main menu; SYS_Config.save runs before activateMenu so the
        /// changes made on this page are stored on the way out.
        /// </summary>
        void activate_BackButton()
        {
            if (DSP.currentMenu==DSP.menuConfig_Setup01)
            {
                DSP.currentMenu.setBackButton(true);
                SYS_Config.save();
                DSP.currentMenu.activateMenu(DSP.menuMain);
            }
        }

        /// <summary>
        /// Shows the pressed image on the Setup 01 navigation button and re-activates this same
        /// page, which is already the current menu.
        /// </summary>
        void activate_Setup01Button()
        {
            if (DSP.currentMenu == DSP.menuConfig_Setup01)
            {
                PictureBox currentControl = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Button_NavSetup01"]];
                // The old image is disposed before being replaced so its GDI resources are
                // released at once rather than at finalization.
                currentControl.Image.Dispose();
                currentControl.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup01_DOWN");
                // Refresh repaints the button immediately so the pressed image is visible before
                // activateMenu changes the display.
                currentControl.Refresh();

                Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
                DSP.currentMenu.activateMenu(DSP.menuConfig_Setup01);
            }
        }

        /// <summary>
        /// Same pressed-image sequence as activate_Setup01Button, then switches to the Setup 02
        /// page.
        /// </summary>
        void activate_Setup02Button()
        {
            if (DSP.currentMenu == DSP.menuConfig_Setup01)
            {
                PictureBox currentControl = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Button_NavSetup02"]];
                currentControl.Image.Dispose();
                currentControl.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup02_DOWN");
                currentControl.Refresh();

                Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
                DSP.currentMenu.activateMenu(DSP.menuConfig_Setup02);
            }
        }

        /// <summary>
        /// Same pressed-image sequence, then switches to the Setup 03 page.
        /// </summary>
        void activate_Setup03Button()
        {
            if (DSP.currentMenu == DSP.menuConfig_Setup01)
            {
                PictureBox currentControl = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Button_NavSetup03"]];
                currentControl.Image.Dispose();
                currentControl.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup03_DOWN");
                currentControl.Refresh();

                Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
                DSP.currentMenu.activateMenu(DSP.menuConfig_Setup03);
            }
        }

        /// <summary>
        /// Shows the pressed Exit image and switches to menuConfig_Exit; unlike activate_BackButton
        /// it does not call SYS_Config.save itself.
        /// </summary>
        void activate_ExitButton()
        {
            if (DSP.currentMenu == DSP.menuConfig_Setup01)
            {
                PictureBox currentControl = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Button_NavExit"]];
                currentControl.Image.Dispose();
                currentControl.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavExit_DOWN");
                currentControl.Refresh();

                Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
                DSP.currentMenu.activateMenu(DSP.menuConfig_Exit);
            }
        }
        #endregion
    }
}
