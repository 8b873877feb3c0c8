/*
 * Handles keypad and click input for the second configuration setup page, which toggles speed
 * resolution, load resolution and whether sounds are allowed. KeyDown moves the cursor through
 * controlMatrix and sends Execute through MouseClick, which dispatches by PictureBox name to the
 * activate_ methods. Each toggle updates SYS_Config, pushes the new value into the live SYS_Data
 * objects that hold their own copy, then redraws its status and reloads its button timer. KeyDown
 * and the Back and navigation actions act only while this page is the current menu.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CommandModule
{
    class EVENT_Config_Setup02 : EVENT_Base
    {
        #region Constructor
        /// <summary>
        /// Keeps the display in the inherited DSP field; all handlers reach menus and controls
        /// through it.
        /// </summary>
        public EVENT_Config_Setup02(SYS_Display DSP)
        {
            this.DSP = DSP;
        }
        #endregion

        #region Events
        /// <summary>
        /// Key releases are ignored; handling is done in KeyDown.
        /// </summary>
        public override void KeyUp(object sender, KeyEventArgs e)
        {
        }

        public override void KeyDown(object sender, KeyEventArgs e)
        {
            // Keys are ignored unless this page is the current menu.
            if (DSP.currentMenu == DSP.menuConfig_Setup02)
            {
                switch (e.KeyCode)
                {
                    // Return acts as the Back button, saving settings and returning to the main
                    // menu.
                    case Keys.Return:
                        activate_BackButton(); e.Handled = true; break;
                    // Execute presses the highlighted button by routing it through MouseClick, so
                    // keypad and touch share one path.
                    case Keys.Execute:
                        MouseClick(DSP.menuConfig_Setup02.currentButton, new EventArgs()); e.Handled = true; break;
                    // The arrow name is appended to the current button's name, for example
                    // Button_SpeedChange plus Down gives Button_SpeedChangeDown, and controlMatrix
                    // maps that to the neighbouring control in mainForm.Controls.
                    case Keys.Up:
                        DSP.menuConfig_Setup02.currentButton = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix[DSP.menuConfig_Setup02.currentButton.Name + "Up"]];
                        DSP.moveMenuCursor(); Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME); e.Handled = true; break;
                    case Keys.Down:
                        DSP.menuConfig_Setup02.currentButton = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix[DSP.menuConfig_Setup02.currentButton.Name + "Down"]];
                        DSP.moveMenuCursor(); Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME); e.Handled = true; break;
                    case Keys.Left:
                        DSP.menuConfig_Setup02.currentButton = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix[DSP.menuConfig_Setup02.currentButton.Name + "Left"]];
                        DSP.moveMenuCursor(); Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME); e.Handled = true; break;
                    case Keys.Right:
                        DSP.menuConfig_Setup02.currentButton = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix[DSP.menuConfig_Setup02.currentButton.Name + "Right"]];
                        DSP.moveMenuCursor(); Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME); e.Handled = true; break;
                    // Select and Print do nothing and are not marked handled.
                    case Keys.Select:
                    case Keys.Print:
                        break;
                }
            }
        }

        /// <summary>
        /// Dispatches on the sender's Name; the sender must be a PictureBox or the cast throws, and
        /// unknown names are ignored.
        /// </summary>
        public void MouseClick(object sender, EventArgs e)
        {
            switch (((PictureBox)sender).Name)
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


                #region Speed Change Button
                case "Button_SpeedChange":
                    activate_SpeedChangeButton();
                    break;
                #endregion
                #region Load Change Button
                case "Button_LoadChange":
                    activate_LoadChangeButton();
                    break;
                #endregion
                #region Audible Change Button
                case "Button_AudibleChange":
                    activate_AudibleChangeButton();
                    break;
                #endregion
            }
        }
        #endregion

        #region Actions
        /// <summary>
        /// Flips speed resolution between fine and coarse and applies it to the PIT controller
        /// speed, the requested speed and the requested balance. A stored value that is neither is
        /// left unchanged but is still re-applied to all three.
        /// </summary>
        void activate_SpeedChangeButton()
        {
            Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
            switch (SYS_Config.SpeedResolution)
            {
                case RESOLUTION_TYPE.fine:
                    SYS_Config.SpeedResolution = RESOLUTION_TYPE.coarse;
                    break;
                case RESOLUTION_TYPE.coarse:
                    SYS_Config.SpeedResolution = RESOLUTION_TYPE.fine;
                    break;
            }

            // Each of these objects holds its own ResolutionType, so all three are set here to
            // match SYS_Config.SpeedResolution.
            SYS_Data.DState.PIT_ControllerSpeed.ResolutionType = SYS_Config.SpeedResolution;
            SYS_Data.CMS.requestedSpeed.ResolutionType = SYS_Config.SpeedResolution;
            // requestedBalance also takes LoadResolution in activate_LoadChangeButton, so its
            // resolution follows whichever of the two buttons was pressed last.
            SYS_Data.CMS.requestedBalance.ResolutionType = SYS_Config.SpeedResolution;

            DSP.menuConfig_Setup02.update_SpeedStatus();
            DSP.menuConfig_Setup02.SpeedChangeTimer = MENU_Base.BUTTON_TIMER_Reload;
        }

        /// <summary>
        /// Flips load resolution between fine and coarse and applies it to the requested load and
        /// the requested balance.
        /// </summary>
        void activate_LoadChangeButton()
        {
            Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
            switch (SYS_Config.LoadResolution)
            {
                case RESOLUTION_TYPE.fine:
                    SYS_Config.LoadResolution = RESOLUTION_TYPE.coarse;
                    break;
                case RESOLUTION_TYPE.coarse:
                    SYS_Config.LoadResolution = RESOLUTION_TYPE.fine;
                    break;
            }

            SYS_Data.CMS.requestedLoad.ResolutionType = SYS_Config.LoadResolution;
            SYS_Data.CMS.requestedBalance.ResolutionType = SYS_Config.LoadResolution;

            DSP.menuConfig_Setup02.update_LoadStatus();
            DSP.menuConfig_Setup02.LoadChangeTimer = MENU_Base.BUTTON_TIMER_Reload;
        }

        /// <summary>
        /// Inverts AllowSounds, then redraws its status and reloads its button timer; the key click
        /// is requested while the old setting is still in force.
        /// </summary>
        void activate_AudibleChangeButton()
        {
            Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);

            if (SYS_Config.AllowSounds)
                SYS_Config.AllowSounds = false;
            else
                SYS_Config.AllowSounds = true;

            DSP.menuConfig_Setup02.update_AudibleStatus();
            DSP.menuConfig_Setup02.AudibleChangeTimer = MENU_Base.BUTTON_TIMER_Reload;
        }

        /// <summary>
        /// Saves SYS_Config before switching to the main menu, so changes made on this page are
        /// stored on the way out.
        /// </summary>
        void activate_BackButton()
        {
            if (DSP.currentMenu == DSP.menuConfig_Setup02)
            {
                DSP.currentMenu.setBackButton(true);
                SYS_Config.save();
                DSP.currentMenu.activateMenu(DSP.menuMain);
            }
        }

        /// <summary>
        /// Shows the pressed Setup 01 image and switches to the first setup page.
        /// </summary>
        void activate_Setup01Button()
        {
            if (DSP.currentMenu == DSP.menuConfig_Setup02)
            {
                PictureBox currentControl = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Button_NavSetup01"]];
                // The old image is disposed before replacement so its GDI resources are freed at
                // once.
                currentControl.Image.Dispose();
                currentControl.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup01_DOWN");
                // Refresh repaints the button immediately so the pressed image shows before
                // activateMenu changes the display.
                currentControl.Refresh();

                Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
                DSP.currentMenu.activateMenu(DSP.menuConfig_Setup01);
            }
        }

        /// <summary>
        /// Shows the pressed Setup 02 image and re-activates this same page, which is already
        /// current.
        /// </summary>
        void activate_Setup02Button()
        {
            if (DSP.currentMenu == DSP.menuConfig_Setup02)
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
            if (DSP.currentMenu == DSP.menuConfig_Setup02)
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
        /// Shows the pressed Exit image and switches to menuConfig_Exit without saving here.
        /// </summary>
        void activate_ExitButton()
        {
            if (DSP.currentMenu == DSP.menuConfig_Setup02)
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
