using System;
using System.Windows.Forms;
using InTheHand.Net;
using InTheHand.Net.Sockets;
using InTheHand.Net.Bluetooth;
using Microsoft.WindowsMobile.Status;

namespace CommandModule
{
    // BASE class
    #region EVENT_Base
    abstract class EVENT_Base
    {
        #region CLASS REFERENCES
        /// <summary>
        /// This is the shared display that holds the menus, the form and the cursor. Each subclass
        /// sets it in its constructor, and the handlers assume it is not null.
        /// </summary>
        protected SYS_Display DSP;
        #endregion

        // MANDATORY EVENT HANDLERS
        public abstract void KeyUp(object sender, KeyEventArgs e);
        /// <summary>
        /// Every menu's event class must supply both key handlers so the form can forward keys to
        /// whichever menu is current.
        /// </summary>
        public abstract void KeyDown(object sender, KeyEventArgs e);
    }
    #endregion
    #region EVENT_Main
    /// <summary>
    /// This class handles keys and taps for the main menu. It moves the cursor through
    /// controlMatrix and opens submenus only while the main menu is current.
    /// </summary>
    class EVENT_Main : EVENT_Base
    {
        #region CONSTRUCTORS
        public EVENT_Main(SYS_Display DSP)
        {
            this.DSP = DSP;
        }
        #endregion

        // MANDATORY EVENT HANDLERS
        //********************************************************
        //NAME: KeyUp
        //DESCRIPTION: Called when a hardkey is released
        //CALLED BY: keyup in MainForm.cs
        // PARAMETERS: requires sender and event objects as standard
        //********************************************************
        public override void KeyUp(object sender, KeyEventArgs e)
        {
        }
        //********************************************************
        //NAME: KeyDown
        //DESCRIPTION: Called when a hardkey is pressed
        //CALLED BY: keydown in MainForm.cs
        // PARAMETERS: requires sender and event objects as standard
        //********************************************************
        public override void KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                //Left key in Main menu equates to left choice
                case Keys.Left:
                        // The lookup key is the current button's name plus the direction word, so
                        // "Button_Help" pressed Left looks up "Button_HelpLeft". Every button the
                        // cursor can reach needs an entry for each direction, and the control it
                        // names on mainForm must be a PictureBox or the cast throws.
                        DSP.menuMain.currentButton = (PictureBox)DSP.mainForm.Controls[DSP.menuMain.controlMatrix[DSP.menuMain.currentButton.Name + "Left"]];
                        // Runs after currentButton changes, so the cursor moves to the newly
                        // selected button.
                        DSP.moveMenuCursor();
                        // SND_FILENAME treats WAV_KeyPress1 as a file path, and SND_ASYNC lets the
                        // key handler return without waiting for the sound to finish.
                        Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
                        // Marks the key as consumed so the form does not also act on it.
                        e.Handled = true;
                    break;
                case Keys.Up:
                        DSP.menuMain.currentButton = (PictureBox)DSP.mainForm.Controls[DSP.menuMain.controlMatrix[DSP.menuMain.currentButton.Name + "Up"]];
                        DSP.moveMenuCursor();
                        Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
                        e.Handled = true;
                    break;
                case Keys.Right:
                        DSP.menuMain.currentButton = (PictureBox)DSP.mainForm.Controls[DSP.menuMain.controlMatrix[DSP.menuMain.currentButton.Name + "Right"]];
                        DSP.moveMenuCursor();
                        Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
                        e.Handled = true;
                    break;
                case Keys.Down:
                        DSP.menuMain.currentButton = (PictureBox)DSP.mainForm.Controls[DSP.menuMain.controlMatrix[DSP.menuMain.currentButton.Name + "Down"]];
                        DSP.moveMenuCursor();
                        Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
                        e.Handled = true;
                    break;
                case Keys.Enter:
                    // Enter reuses the tap path with the selected button as sender. MouseClick
                    // looks only at the sender's name and ignores the event arguments, so the zero
                    // coordinates do not matter.
                    this.MouseClick(DSP.menuMain.currentButton, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                    e.Handled = true;
                    break;
                case Keys.Space:
                    // Space is the only way into the graph clear menu, since no button name leads
                    // there.
                    this.activate_Graph_Clear_Menu();
                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }
        //********************************************************
        //NAME: Main_MouseDown
        //DESCRIPTION: Called when a soft key is pressed in main menu
        //CALLED BY: mouseDown in MainForm.cs
        // PARAMETERS: requires sender and event objects as standard
        //********************************************************
        public void Main_MouseDown(object sender, MouseEventArgs e)
        {
            // A tap both selects and activates. The sender must be a PictureBox or this cast
            // throws.
            DSP.menuMain.currentButton = (PictureBox)sender;
            DSP.moveMenuCursor();
            // Refresh repaints immediately, so the cursor shows on the tapped button before the
            // menu switch below.
            DSP.mainForm.Refresh();
            MouseClick(sender, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
        }
        //********************************************************
        //NAME: MouseClick
        //DESCRIPTION: Called when soft click is released
        //CALLED BY: Calls all other methods for main menu, and handles event when snap button pressed
        // PARAMETERS: requires sender and event objects as standard
        //********************************************************
        public void MouseClick(Object sender, MouseEventArgs e)
        {
            // Only the sender's name decides the action. Names not listed fall through and do
            // nothing.
            switch (((PictureBox)sender).Name)
            {
                case "Button_Help":
                    this.activate_HelpMenu();
                    break;
                case "Button_Brake":
                    this.activate_BrakeMenu();
                    break;
                case "Button_Load":
                    this.activate_LoadMenu();
                    break;
                case "Button_Menu":
                    this.activate_MenuMenu();
                    break;
                case "Button_SetBed":
                    this.activate_SetBedMenu();
                    break;
                case "Button_Speed":
                    this.activate_SpeedMenu();
                    break;
                case "Button_Handsfree":
                    this.activate_HandsfreeMenu();
                    break;
                case "Button_Basic":
                    this.activate_BasicMenu();
                    break;
                case "Button_Advanced":
                    this.activate_AdvancedMenu();
                    break;
                case "Button_Snap":
                    // Unlike the other buttons, snap runs without the main-menu check and plays no
                    // sound here.
                    MENU_Base.snapButtonPressed();
                    break;
                default:
                    break;
            }
        }
        //*****************************************************
        //NAME: activate_HelpMenu
        //DESCRIPTION: Activates the Help menu
        //CALLED BY: MouseClick in main menu
        // PARAMETERS: none
        //*****************************************************
        private void activate_HelpMenu()
        {
            // Keys and taps that arrive while another menu is showing do nothing.
            if (DSP.currentMenu == DSP.menuMain)
            {
                Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
                // Stored with the same string that MouseClick switches on for this button.
                DSP.menuMain.lastButtonPressed = "Button_Help";
                // At this point currentMenu is menuMain, so the switch is always made from the
                // main menu.
                DSP.currentMenu.activateMenu(DSP.menuHelp);
            }
        }
        //*****************************************************
        //NAME: activate_BrakeMenu
        //DESCRIPTION: Activates the Brake menu
        //CALLED BY: MouseClick in main menu
        // PARAMETERS: none
        //*****************************************************
        private void activate_BrakeMenu()
        {
            if (DSP.currentMenu == DSP.menuMain)
            {
                Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
                DSP.menuMain.lastButtonPressed = "Button_Brake";
                DSP.currentMenu.activateMenu(DSP.menuBrake);
            }
        }
        //*****************************************************
        //NAME: activate_LoadMenu
        //DESCRIPTION: Activates the Load menu
        //CALLED BY: MouseClick in main menu
        // PARAMETERS: none
        //*****************************************************
        private void activate_LoadMenu()
        {
            if (DSP.currentMenu == DSP.menuMain)
            {
                Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
                DSP.menuMain.lastButtonPressed = "Button_Load";
                ((EVENT_Load)DSP.menuLoad.events).initialise();
                // The load menu's events object must be an EVENT_Load for the cast above. It is
                // initialised before activation, so its state is set before it is shown.
                DSP.currentMenu.activateMenu(DSP.menuLoad);
            }
        }
        //*****************************************************
        //NAME: activate_MenuMenu
        //DESCRIPTION: Activates the Menu menu
        //CALLED BY: MouseClick in main menu
        // PARAMETERS: none
        //*****************************************************
        private void activate_MenuMenu()
        {
            if (DSP.currentMenu == DSP.menuMain)
            {
                Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
                DSP.menuMain.lastButtonPressed = "Button_Menu";
                // The Menu button opens menuConfig_Setup01. No menu named for the button itself is
                // used.
                DSP.currentMenu.activateMenu(DSP.menuConfig_Setup01);
            }
        }
        //*****************************************************
        //NAME: activate_SetBedMenu
        //DESCRIPTION: Activates the SetBed menu
        //CALLED BY: MouseClick in main menu
        // PARAMETERS: none
        //*****************************************************
        private void activate_SetBedMenu()
        {
            if (DSP.currentMenu == DSP.menuMain)
            {
                Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
                DSP.menuMain.lastButtonPressed = "Button_SetBed";
                DSP.currentMenu.activateMenu(DSP.menuSetBed);
            }
        }
        //*****************************************************
        //NAME: activate_SpeedMenu
        //DESCRIPTION: Activates the Speed menu
        //CALLED BY: MouseClick in main menu
        // PARAMETERS: none
        //*****************************************************
        private void activate_SpeedMenu()
        {
            if (DSP.currentMenu == DSP.menuMain)
            {
                Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
                DSP.menuMain.lastButtonPressed = "Button_Speed";
                ((EVENT_Speed)DSP.menuSpeed.events).initialise();
                // initialise on EVENT_Speed runs before activation, with the same order and cast
                // rule as the load menu.
                DSP.currentMenu.activateMenu(DSP.menuSpeed);
            }
        }
        //*****************************************************
        //NAME: activate_HandsfreeMenu
        //DESCRIPTION: Activates the Handsfree menu
        //CALLED BY: MouseClick in main menu
        // PARAMETERS: none
        //*****************************************************
        private void activate_HandsfreeMenu()
        {
            if (DSP.currentMenu == DSP.menuMain)
            {
                Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
                DSP.menuMain.lastButtonPressed = "Button_Handsfree";
                DSP.currentMenu.activateMenu(DSP.menuHandsfree);
            }
        }
        //*****************************************************
        //NAME: activate_BasicMenu
        //DESCRIPTION: Activates the Basic menu
        //CALLED BY: MouseClick in main menu
        // PARAMETERS: none
        //*****************************************************
        private void activate_BasicMenu()
        {
            if (DSP.currentMenu == DSP.menuMain)
            {
                Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
                DSP.menuMain.lastButtonPressed = "Button_Basic";
                ((EVENT_Basic)DSP.menuBasic.events).initialise();
                // initialise on EVENT_Basic runs before activation, with the same order and cast
                // rule as the load menu.
                DSP.currentMenu.activateMenu(DSP.menuBasic);
            }
        }
        //*****************************************************
        //NAME: activate_AdvancedMenu
        //DESCRIPTION: Activates the Advanced menu
        //CALLED BY: MouseClick in main menu
        // PARAMETERS: none
        //*****************************************************
        private void activate_AdvancedMenu()
        {
            if (DSP.currentMenu == DSP.menuMain)
            {
            Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
            DSP.menuMain.lastButtonPressed = "Button_Advanced";
            ((EVENT_Advanced)DSP.menuAdvanced.events).initialise();
            // initialise on EVENT_Advanced runs before activation, with the same order and cast
            // rule as the load menu.
            DSP.currentMenu.activateMenu(DSP.menuAdvanced);
            }
        }
        //*****************************************************
        //NAME: activate_Graph_Clear_Menu
        //DESCRIPTION: Activates the Graph clear menu
        //CALLED BY: KeyDown
        // PARAMETERS: none
        //*****************************************************
        private void activate_Graph_Clear_Menu()
        {
            if (DSP.currentMenu == DSP.menuMain)
            {
                Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
                // No lastButtonPressed is recorded here, because this menu is reached by key and
                // not by a named button.
                DSP.currentMenu.activateMenu(DSP.menuGraph_Clear);
            }
        }


    }
    #endregion
}
