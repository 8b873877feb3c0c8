/*
 * Handles input for the handsfree screen. The Return key and the Back button both return to the
 * main menu, and the Snap button calls MENU_Base.snapButtonPressed.
 */
using System;
using System.Windows.Forms;

namespace CommandModule
{
    class EVENT_Handsfree : EVENT_Base
    {
        public EVENT_Handsfree(SYS_Display DSP)
        {
            this.DSP = DSP;
        }


        //*************** key events ******************
        public override void KeyUp(object sender, KeyEventArgs e)
        {
        } //public override void KeyUp(object sender, KeyEventArgs e)



        public override void KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return is acted on and marked handled; other keys pass on unchanged.
            switch (e.KeyCode)
            {
                case Keys.Return:
                    activate_BackButton();
                    e.Handled = true;
                    break;
                default:
                    break;
            }//switch (e.KeyCode)

        } //public override void KeyDown(object sender, KeyEventArgs e)
        //*************** key events ******************




        public void MouseClick(object sender, EventArgs e)
        {
            // Dispatches by control name, so sender must be a PictureBox whose Name matches one of
            // these strings.
            switch (((PictureBox)sender).Name)
            {
                case "Button_Back":
                    activate_BackButton();
                    break;

                case "Button_Snap":
                    MENU_Base.snapButtonPressed();
                    break;

                default:
                    break;
            }
        }



        private void activate_BackButton()
        {
            // Acts only while the handsfree menu is current; a key or click that arrives after
            // leaving it does nothing.
            if (DSP.currentMenu == DSP.menuHandsfree)
            {
                DSP.currentMenu.setBackButton(true);
                DSP.currentMenu.activateMenu(DSP.menuMain);
            }
        }
    }
}
