/*
 * Drives the third configuration setup screen from the keyboard and from touch. Arrow keys move
 * the cursor by looking up the current button's name plus a direction in the menu's controlMatrix.
 * Execute replays a click on the current button, and Enter leaves for the main menu after saving
 * the configuration. Clicks on the navigation buttons show the pressed image, play a key sound and
 * activate another configuration menu. Every action first checks that menuConfig_Setup03 is the
 * current menu, so events that arrive while another menu is shown do nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CommandModule
{
    #region Events
    internal class EVENT_Config_Setup03 : EVENT_Base
    {
        //
        // Initialisation/Deinitialisation
        //
        public EVENT_Config_Setup03(SYS_Display DSP)
        {
            this.DSP = DSP;
        }


        //
        // Methods
        //
        public override void KeyUp(object sender, KeyEventArgs e)
        {
        }

        public override void KeyDown(object sender, KeyEventArgs e)
        {
            // All key handling is skipped unless this screen is current.
            if (DSP.currentMenu == DSP.menuConfig_Setup03)
            {
                switch (e.KeyCode)
                {
                    // Keys.Enter and Keys.Return share one value in WinForms, so this is the same
                    // key that the brake and help screens treat as back.
                    case Keys.Enter:
                        activate_BackButton();
                        e.Handled = true;
                        break;
                    case Keys.Execute:
                        // Routes through MouseClick with the focused button as sender, so keyboard
                        // selection and touch share one dispatch path; a button name not listed
                        // there does nothing.
                        MouseClick(DSP.menuConfig_Setup03.currentButton, new EventArgs());
                        e.Handled = true;
                        break;
                    case Keys.Up:
                        // controlMatrix maps a key such as "Button_NavSetup01Up" to an index in
                        // mainForm.Controls. The Dictionary indexer throws KeyNotFoundException
                        // for a missing pair, so each button the cursor can reach needs Up, Down,
                        // Left and Right entries. moveMenuCursor then shows the cursor on the new
                        // button.
                        DSP.menuConfig_Setup03.currentButton = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix[DSP.menuConfig_Setup03.currentButton.Name + "Up"]];
                        DSP.moveMenuCursor();
                        Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC);
                        e.Handled = true;
                        break;
                    case Keys.Down:
                        DSP.menuConfig_Setup03.currentButton = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix[DSP.menuConfig_Setup03.currentButton.Name + "Down"]];
                        DSP.moveMenuCursor();
                        Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC);
                        e.Handled = true;
                        break;
                    case Keys.Left:
                        DSP.menuConfig_Setup03.currentButton = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix[DSP.menuConfig_Setup03.currentButton.Name + "Left"]];
                        DSP.moveMenuCursor();
                        Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC);
                        e.Handled = true;
                        break;
                    case Keys.Right:
                        DSP.menuConfig_Setup03.currentButton = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix[DSP.menuConfig_Setup03.currentButton.Name + "Right"]];
                        DSP.moveMenuCursor();
                        Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC);
                        e.Handled = true;
                        break;
                }
            }
        }


        /// <summary>
        /// Takes plain EventArgs so that KeyDown can call it with a synthetic argument. The sender
        /// must be a PictureBox or the cast throws, and names not listed below are ignored.
        /// </summary>
        public void MouseClick(object sender, EventArgs e)
        {
            switch (((PictureBox)sender).Name)
            {
                case "Button_Back":
                    activate_BackButton();
                    break;

                case "Button_Snap":
                    MENU_Base.snapButtonPressed();
                    break;

                case "Button_NavSetup01":
                    activate_Setup01Button();
                    break;
                case "Button_NavSetup02":
                    activate_Setup02Button();
                    break;
                case "Button_NavSetup03":
                    activate_Setup03Button();
                    break;
                case "Button_NavExit":
                    activate_ExitButton();
                    break;

            }
        }


        private void activate_BackButton()
        {
            if (DSP.currentMenu == DSP.menuConfig_Setup03)
            {
                DSP.currentMenu.setBackButton(true);

                SYS_Config.save();  // Data has to be written to DiskStore, so settings remain valid after reboot.

                DSP.currentMenu.activateMenu(DSP.menuMain);
            }
        }


        private void activate_Setup01Button()
        {
            if (DSP.currentMenu == DSP.menuConfig_Setup03)
            {
                // The button is fetched from the form by its controlMatrix index, so the lookup
                // does not depend on which control raised the event.
                PictureBox pb = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Button_NavSetup01"]];
                // The old image is disposed before it is replaced, to release its resources; Image
                // must be non-null here or this line throws.
                pb.Image.Dispose();
                pb.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup01_DOWN");
                // Refresh paints the pressed image at once, before activateMenu switches screens.
                pb.Refresh();

                // SND_ASYNC lets the sound play without blocking the menu switch that follows.
                Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC);

                DSP.currentMenu.activateMenu(DSP.menuConfig_Setup01);
            }
        }

        private void activate_Setup02Button()
        {
            if (DSP.currentMenu == DSP.menuConfig_Setup03)
            {
                PictureBox pb = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Button_NavSetup02"]];
                pb.Image.Dispose();
                pb.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup02_DOWN");
                pb.Refresh();

                Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC);

                DSP.currentMenu.activateMenu(DSP.menuConfig_Setup02);
            }
        }

        private void activate_Setup03Button()
        {
            if (DSP.currentMenu == DSP.menuConfig_Setup03)
            {
                PictureBox pb = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Button_NavSetup03"]];
                pb.Image.Dispose();
                pb.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup03_DOWN");
                pb.Refresh();

                Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC);

                // Activates this same menu again.
                DSP.currentMenu.activateMenu(DSP.menuConfig_Setup03);
            }
        }

        private void activate_ExitButton()
        {
            if (DSP.currentMenu == DSP.menuConfig_Setup03)
            {
                PictureBox pb = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Button_NavExit"]];
                pb.Image.Dispose();
                pb.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavExit_DOWN");
                pb.Refresh();

                Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC);

                // Exit leads to menuConfig_Exit. Back, by contrast, saves the configuration and
                // goes straight to menuMain.
                DSP.currentMenu.activateMenu(DSP.menuConfig_Exit);
            }
        }
    }
    #endregion
}
