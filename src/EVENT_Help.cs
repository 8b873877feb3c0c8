/*
 * Handles input on the help screen. Return or the back button leaves for the main menu, and the
 * snap button calls MENU_Base.snapButtonPressed; all other keys and controls are ignored.
 * MouseClick receives MouseEventArgs, so it can be attached directly to a picture box's mouse
 * events.
 */
using System.Windows.Forms;

namespace CommandModule
{
    internal class EVENT_Help :EVENT_Base
    {
        //
        // Initialisation/Deinitialisation
        //
        public EVENT_Help( SYS_Display DSP )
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
            switch (e.KeyCode)
            {
                case Keys.Return:
                    activate_BackButton();
                    e.Handled = true;
                    break;
            }
        }

        public void MouseClick(object sender, MouseEventArgs e)
        {
            switch (((PictureBox)sender).Name)
            {
                case "Button_Back":
                    activate_BackButton();
                    break;
                case "Button_Snap":
                    MENU_Base.snapButtonPressed();
                    break;
            }
        }


        private void activate_BackButton()
        {
            // Reacts only while the help menu is current; setBackButton(true) is called on the
            // help menu before it hands over to menuMain.
            if (DSP.currentMenu == DSP.menuHelp)
            {
                DSP.currentMenu.setBackButton(true); 
                DSP.currentMenu.activateMenu(DSP.menuMain);
            }
        }
    }
}
