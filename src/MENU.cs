/*
 * Builds and refreshes the touchscreen menus on the main form: MENU_Base holds what the menus
 * share, and MENU_Load is one concrete menu built on it. A menu is constructed once, which creates
 * its controls and two lookup tables. Each time activateMenu makes it current, its draw puts those
 * controls back on the form, and later redraw calls refresh images and labels from live data.
 * Controls are found on the form by the integer index stored in controlMatrix, so the order in
 * which draw adds them must match those indices. Press animations run off static countdown timers
 * that setButtonState decrements on each redraw.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using InTheHand.Net;
using InTheHand.Net.Sockets;
using InTheHand.Net.Bluetooth;
using System.Threading;
using System.Drawing;
using Microsoft.WindowsMobile.Status;
using Microsoft.Win32;
using OpenNETCF.Net;
using OpenNETCF.Net.NetworkInformation;

namespace CommandModule
{
    #region MENU_Base
    /// <summary>
    /// Shared base for every menu: holds the display and event references, the name-to-index lookup
    /// tables, and helpers that swap button images using those tables.
    /// </summary>
    abstract class MENU_Base
    {
        #region CONST DECLARATIONS
        /// <summary>
        /// Reload values for the press timers. With setButtonState, a reload of n shows the down
        /// image for n-1 redraws and the up image on the nth. So 4 gives three down frames, 2 gives
        /// one, and 1 switches straight back to up.
        /// </summary>
        public const byte SNAP_BUTTON_TIMER_Reload = 4;
        public const byte BUTTON_TIMER_Reload = 2;
        public const byte BUTTON_TIMER_Reload_Short = 1;
        #endregion

        #region BOOL DECLARATIONS
        /// <summary>
        /// Static, so a redraw request made from any menu or thread is seen by whichever caller
        /// reaches getRedraw next.
        /// </summary>
        static bool forceRedraw_FLAG = false;
        #endregion

        #region STATIC DECLARATIONS
        /// <summary>
        /// Countdown timers for the snap button and the four arrows; zero means idle. They are
        /// static, so a press is animated by whichever menu's redraw runs, and setButtonState
        /// leaves a zero timer and its image untouched.
        /// </summary>
        public static byte SnapStateTimer = 0;
        public static byte UpArrowStateTimer = 0;
        public static byte RightArrowStateTimer = 0;
        public static byte DownArrowStateTimer = 0;
        public static byte LeftArrowStateTimer = 0;
        #endregion

        #region CLASS REFERENCES
        /// <summary>
        /// Set by the derived constructor. controlMatrix maps a control name to its index in
        /// mainForm.Controls, and imageMatrix maps a lookup key to an image resource name.
        /// </summary>
        public SYS_Display DSP;
        public EVENT_Base events;
        public Dictionary<string, int> controlMatrix;
        public Dictionary<string, string> imageMatrix;
        #endregion

        #region MENU GLOBALS

        // METHODS
        public abstract void draw(); // Draws a menu
        /// <summary>
        /// Called once by the derived constructor to build the menu's controls, which draw later
        /// re-adds to the form.
        /// </summary>
        public abstract void create(); // Creates a menu
        public abstract void redraw(); // Redraws a menu or the background
        public abstract void moveCursor(); // Moves the cursor within a menu
        /// <summary>
        /// Only raises the flag; the actual redraw waits for a caller that polls getRedraw.
        /// </summary>
        public static void forceRedraw() { forceRedraw_FLAG = true; }
        /// <summary>
        /// Read-and-clear: returns true once after a forceRedraw, then false until forceRedraw is
        /// called again.
        /// </summary>
        public static bool getRedraw()
        {
            if (forceRedraw_FLAG) { forceRedraw_FLAG = false; return true; }
            else { return false; }
        }
        //********************************************************
        //NAME: snapButtonPressed
        //DESCRIPTION: Called when snap button is pressed.  Used to update the state timer and set image
        //CALLED BY: Most menus (except graph menu)
        //CALLS: global flags
        // PARAMETERS: none
        //********************************************************
        public static void snapButtonPressed() 
        { 
            //set timer
            SnapStateTimer = SNAP_BUTTON_TIMER_Reload;

            //reqeuest recording to SAVELOG
            SYS_Data.CMS.requestedMode.SnapshotRequested = 3;

            //play sound
            Sound.Play(Sound.WAV_SnapShot, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
        }
        /// <summary>
        /// Switches the display to another menu. The previous current menu is kept in DSP.lastMenu,
        /// and AllowMenuUpdate stays false from the switch until drawMenu has returned.
        /// </summary>
        public void activateMenu(MENU_Base menu)
        {
            // AllowMenuUpdate is changed and the menu swapped only while this shared lock is held,
            // so another thread taking the same lock sees either the old menu or the fully drawn
            // new one.
            lock (SYS_Display.allowMenuUpdateLock) // Lock to allow this because forceRedraw happens on communications thread
            {
                SYS_Display.AllowMenuUpdate = false;
                DSP.lastMenu = DSP.currentMenu;
                DSP.currentMenu = menu;
                DSP.drawMenu();
                SYS_Display.AllowMenuUpdate = true;
            }
        }
        //********************************************************
        //NAME: setBackButton
        //DESCRIPTION: Sets the back button according to comm status and info passed in
        //CALLED BY: most menus
        //CALLS: SYS_Display.imageResource
        //PARAMETERS: Takes bool buttonIsDown as argument
        //********************************************************
        public void setBackButton(bool buttonIsDown)
        {
            // The index comes from this menu's controlMatrix. It is only correct if draw added the
            // Back button at that position in mainForm.Controls.
            PictureBox pb_Back = (PictureBox)DSP.mainForm.Controls[controlMatrix["Button_Back"]];
            // The old image is disposed before every replacement, so each call loads a fresh image
            // resource rather than reusing the previous one.
            pb_Back.Image.Dispose();
            // Picks one of six images from comms state, enabled state and press state. A disabled
            // button always gets the OFF image, whatever buttonIsDown says.
            if (COM_Comms.instance().CommsLost)
            {
                if (pb_Back.Enabled)
                {
                    if (buttonIsDown)
                        pb_Back.Image = SYS_Display.imageResource("PIC_BUTTON_Back_DOWN_NoComms");
                    else
                        pb_Back.Image = SYS_Display.imageResource("PIC_BUTTON_Back_UP_NoComms");
                }
                else
                    pb_Back.Image = SYS_Display.imageResource("PIC_BUTTON_Back_OFF_NoComms");
            }
            else
            {
                if (pb_Back.Enabled)
                {
                    if (buttonIsDown)
                        pb_Back.Image = SYS_Display.imageResource("PIC_BUTTON_Back_DOWN_Comms");
                    else
                        pb_Back.Image = SYS_Display.imageResource("PIC_BUTTON_Back_UP_Comms");
                }
                else
                    pb_Back.Image = SYS_Display.imageResource("PIC_BUTTON_Back_OFF_Comms");
            }
            // A press repaints the button at once instead of waiting for the next form paint, and
            // plays the key sound. A release changes only the image.
            if (buttonIsDown) { pb_Back.Refresh(); Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME); }
        }
        //********************************************************
        //NAME: setButtonState
        //DESCRIPTION: Called by redraw to animated cursor position around the menu.  Essentially sets screen
        //images according to which button has been pressed and the state of that button
        //CALLED BY: Redraw
        //CALLS: SYS_Display.imageResource
        //Parameters: takes the button state timer, the name of the current button and two strings representing the images to be drawn
        //********************************************************
        public void setButtonState(ref byte stateTimer, string buttonName, string downImage, string upImage)
        {
            // Does nothing while the timer is zero, so idle buttons keep whatever image they have.
            if (stateTimer > 0)
            {
                // Looks the button up through the current menu's controlMatrix, not this
                // instance's, so the name must exist in the matrix of whichever menu is showing.
                PictureBox currentPress = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix[buttonName]];
                currentPress.Image.Dispose();
                // Trace with SnapStateTimer reloaded to 4: successive calls leave it at 3, 2 and 1
                // showing the down image, then at 0 showing the up image. After that the timer
                // stays at 0 and later calls skip the button.
                stateTimer--;
                if (stateTimer > 0)
                    currentPress.Image = SYS_Display.imageResource(downImage);
                else
                {
                    currentPress.Image = SYS_Display.imageResource(upImage);
                }
            }
        }
        #endregion
    }
    #endregion

    // MAIN MENU CLASS
    #region MENU_Load
    class MENU_Load : MENU_Base
    {
        #region TYPE DECLARATIONS
        /// <summary>
        /// Created once in create and reused on every draw; only their images and label texts
        /// change afterwards.
        /// </summary>
        PictureBox pictureBox_Back;
        PictureBox pictureBox_ARROW_Up;
        PictureBox pictureBox_ARROW_Right;
        PictureBox pictureBox_ARROW_Down;
        PictureBox pictureBox_ARROW_Left;
        PictureBox pictureBox_Snap;
        PictureBox pictureBox_Balance;
        Label label_RequestedLoad;
        Label label_Speed;
        Label label_SpeedUnits;
        PictureBox pictureBox_Resolution;
        PictureBox pictureBox_Background;
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// events must be assigned before create, because create subscribes each button's MouseDown
        /// to the EVENT_Load handler taken from this field.
        /// </summary>
        public MENU_Load(SYS_Display DSP)
        {
            this.DSP = DSP;
            events = new EVENT_Load(DSP);
            create();
        }
        #endregion

        #region METHODS
        //********************************************************
        //NAME: redraw
        //DESCRIPTION: Redraws the background of the screen and any animated information (eg cursor position)
        //CALLED BY: Timer
        //CALLS: SetBackButton, setButtonSate, SYS_Display.imageResource
        // PARAMETERS: none
        //********************************************************
        public override void redraw()
        {
            // Back button shown released, then one step of each press animation. The arrow and
            // snap timers are shared statics, so this also advances any animation started from
            // another menu.
            this.setBackButton(false);
            this.setButtonState(ref MENU_Base.SnapStateTimer, "Button_Snap", "PIC_BUTTON_Snap_DOWN", "PIC_BUTTON_Snap_UP");
            this.setButtonState(ref MENU_Base.UpArrowStateTimer, "Button_Up", "PIC_ARROW_Up_RedHightlighted", "PIC_ARROW_Up_Green");
            this.setButtonState(ref MENU_Base.RightArrowStateTimer, "Button_Right", "PIC_ARROW_Right_RedHightlighted", "PIC_ARROW_Right_Green");
            this.setButtonState(ref MENU_Base.DownArrowStateTimer, "Button_Down", "PIC_ARROW_Down_RedHighlighted", "PIC_ARROW_Down_Green");
            this.setButtonState(ref MENU_Base.LeftArrowStateTimer, "Button_Left", "PIC_ARROW_Left_RedHightlighted", "PIC_ARROW_Left_Green");
                //refresh resolution padlock image - only changes if unit/res changes so no need for animation
            PictureBox pb_padlock = (PictureBox)DSP.mainForm.Controls[controlMatrix["PIC_Resolution"]];
            pb_padlock.Image.Dispose();
            // Key is "UnitImage_" + unit string + resolution type. For example, unit "%" with
            // resolution type "coarse" gives "UnitImage_%coarse", which maps to
            // PIC_RES_Inc_10_0__1_0_Green. Any combination without an entry in imageMatrix makes
            // the dictionary lookup throw.
            pb_padlock.Image = SYS_Display.imageResource(DSP.menuLoad.imageMatrix["UnitImage_" + SYS_Data.CMS.requestedLoad.GetUnitString() + SYS_Data.CMS.requestedLoad.ResolutionType.ToString()]);
                //refresh load data labels - update text
            DSP.mainForm.Controls[controlMatrix["Label_RequestedLoad"]].Text = SYS_Data.CMS.requestedLoad.ToString();
            // Speed value and its unit string are read from the same object, so the number and the
            // bracketed unit label always describe the same reading.
            DSP.mainForm.Controls[controlMatrix["Label_Speed"]].Text = SYS_Data.DState.PIT_ControllerSpeed.ToString();
            DSP.mainForm.Controls[controlMatrix["Label_SpeedUnits"]].Text = "[" + SYS_Data.DState.PIT_ControllerSpeed.GetUnitString() + "]";
        }
        //********************************************************
        //NAME: moveCursor
        //DESCRIPTION: Moves the cursor between SOFT buttons.
        //CALLED BY: MouseClick
        //CALLS: none
        // PARAMETERS: none
        //********************************************************
        public override void moveCursor()
        {
            // Keeps keyboard focus on the Back button, whatever control was pressed.
            DSP.mainForm.Controls[controlMatrix["Button_Back"]].Focus();
        }
        //********************************************************
        //NAME: draw
        //DESCRIPTION: Draws a menu
        //CALLED BY: draw Menu
        //CALLS: Clear, Add, SYS_Display.imageResource
        // PARAMETERS: none
        //********************************************************
        public override void draw()
        {
            // Called each time this menu becomes current. The form is emptied and the controls
            // created once in create are re-added, so earlier menus' controls are gone.
            MainForm mainForm = DSP.mainForm;
            mainForm.Controls.Clear();

            // Resets the snap button to its up image in case it was left mid-animation. The null
            // checks cover a draw before create has set an image.
            if (pictureBox_Snap != null && pictureBox_Snap.Image != null) { pictureBox_Snap.Image.Dispose(); pictureBox_Snap.Image = SYS_Display.imageResource("PIC_BUTTON_Snap_UP"); }

            // Add order fixes each control's index in mainForm.Controls and must match
            // createDictionaries: Back 0 through PIC_Load 11.
            mainForm.Controls.Add(pictureBox_Back);
            mainForm.Controls.Add(pictureBox_ARROW_Up);
            mainForm.Controls.Add(pictureBox_ARROW_Right);
            mainForm.Controls.Add(pictureBox_ARROW_Down);
            mainForm.Controls.Add(pictureBox_ARROW_Left);
            mainForm.Controls.Add(pictureBox_Snap);
            mainForm.Controls.Add(pictureBox_Balance);
            mainForm.Controls.Add(label_RequestedLoad);
            mainForm.Controls.Add(label_Speed);
            mainForm.Controls.Add(label_SpeedUnits);
            mainForm.Controls.Add(pictureBox_Resolution);
            // Background goes in last, at index 11, after every button and label.
            mainForm.Controls.Add(pictureBox_Background);

            // Releases the previous background image before one of the two variants is assigned
            // below.
            if (pictureBox_Background.Image != null)
            {
                pictureBox_Background.Image.Dispose();
            }

                //If unit is not A4WD, set back ground to 2WD,
                //else background load mode is dependent on load mode
            if (SYS_Config.IsA4wdBed == false)
            {
                // 2WD layout: the Balance button is hidden, but it stays in Controls so the
                // indices do not shift.
                pictureBox_Background.Image = SYS_Display.imageResource("PIC_BACKGND_Load2WD");
                pictureBox_Balance.Visible = false;
            }
            else
            {
                // 4WD layout: the Balance image is reset to its up state and the button made
                // visible on every draw.
                pictureBox_Background.Image = SYS_Display.imageResource("PIC_BACKGND_Load4WD");
                if (pictureBox_Balance.Image != null) { pictureBox_Balance.Image.Dispose(); }
                pictureBox_Balance.Image = SYS_Display.imageResource("PIC_BUTTON_Balance_UP");
                pictureBox_Balance.Visible = true;
            }

                //Update requested mode for SAVELOG recording info
            SYS_Data.CMS.requestedMode.Mode = UNITS_Mode.load;
        }
        //********************************************************
        //NAME: create
        //DESCRIPTION: Creates the menu - method is only run once to assign memory, set locations etc
        //CALLED BY: Constructor
        //CALLS: createImageList, SYS_Display.imageResource, UNITS_Speed.ToStringSystem, createDictionaries
        // PARAMETERS: none
        //********************************************************
        public override void create()
        {
            #region Back Button
            // Every PictureBox below is wired to EVENT_Load.MouseClick on MouseDown, so the
            // handler is called as soon as a button is touched.
            pictureBox_Back = new PictureBox();
            pictureBox_Back.Name = "Button_Back";
            pictureBox_Back.Image = SYS_Display.imageResource("PIC_BUTTON_Back_UP_Comms");
            // Sizes and positions are absolute pixels on the 480x640 form. For example, the Back
            // button at y 526 with height 114 reaches the bottom edge at 640.
            pictureBox_Back.Size = new System.Drawing.Size(124, 114);
            pictureBox_Back.Location = new Point(0, 526);
            pictureBox_Back.Text = "Stretch";
            pictureBox_Back.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_Back.Visible = true;
            pictureBox_Back.MouseDown += ((EVENT_Load)(this.events)).MouseClick;
            #endregion

            #region Arrow Up
            pictureBox_ARROW_Up = new PictureBox();
            pictureBox_ARROW_Up.Name = "Button_Up";
            pictureBox_ARROW_Up.Image = SYS_Display.imageResource("PIC_ARROW_Up_Green");
            pictureBox_ARROW_Up.Size = new System.Drawing.Size(110, 98);
            pictureBox_ARROW_Up.Location = new Point(208, 270);
            pictureBox_ARROW_Up.Text = "Stretch";
            pictureBox_ARROW_Up.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_ARROW_Up.Visible = true;
            pictureBox_ARROW_Up.MouseDown += ((EVENT_Load)(this.events)).MouseClick;
            #endregion

            #region Arrow Right
            pictureBox_ARROW_Right = new PictureBox();
            pictureBox_ARROW_Right.Name = "Button_Right";
            pictureBox_ARROW_Right.Image = SYS_Display.imageResource("PIC_ARROW_Right_Green");
            pictureBox_ARROW_Right.Size = new System.Drawing.Size(80, 90);
            pictureBox_ARROW_Right.Location = new Point(382, 364);
            pictureBox_ARROW_Right.Text = "Stretch";
            pictureBox_ARROW_Right.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_ARROW_Right.Visible = true;
            pictureBox_ARROW_Right.MouseDown += ((EVENT_Load)(this.events)).MouseClick;
            #endregion
            
            #region Arrow Down
            pictureBox_ARROW_Down = new PictureBox();
            pictureBox_ARROW_Down.Name = "Button_Down";
            pictureBox_ARROW_Down.Image = SYS_Display.imageResource("PIC_ARROW_Down_Green");
            pictureBox_ARROW_Down.Size = new System.Drawing.Size(110, 98);
            pictureBox_ARROW_Down.Location = new Point(208, 450);
            pictureBox_ARROW_Down.Text = "Stretch";
            pictureBox_ARROW_Down.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_ARROW_Down.Visible = true;
            pictureBox_ARROW_Down.MouseDown += ((EVENT_Load)(this.events)).MouseClick;
            #endregion
            
            #region Arrow Left
            pictureBox_ARROW_Left = new PictureBox();
            pictureBox_ARROW_Left.Name = "Button_Left";
            pictureBox_ARROW_Left.Image = SYS_Display.imageResource("PIC_ARROW_Left_Green");
            pictureBox_ARROW_Left.Size = new System.Drawing.Size(80, 90);
            pictureBox_ARROW_Left.Location = new Point(72, 364);
            pictureBox_ARROW_Left.Text = "Stretch";
            pictureBox_ARROW_Left.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_ARROW_Left.Visible = true;
            pictureBox_ARROW_Left.MouseDown += ((EVENT_Load)(this.events)).MouseClick;
            #endregion

            #region Snap Button
            pictureBox_Snap = new PictureBox();
            pictureBox_Snap.Name = "Button_Snap";
            pictureBox_Snap.Image = SYS_Display.imageResource("PIC_BUTTON_Snap_UP");
            pictureBox_Snap.Size = new System.Drawing.Size(152, 36);
            pictureBox_Snap.Location = new Point(328, 560);
            pictureBox_Snap.Text = "Stretch";
            pictureBox_Snap.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_Snap.Visible = true;
            pictureBox_Snap.MouseDown += ((EVENT_Load)(this.events)).MouseClick;
            #endregion

            #region Balance Button
            pictureBox_Balance = new PictureBox();
            pictureBox_Balance.Name = "Button_Balance";
            pictureBox_Balance.Image = SYS_Display.imageResource("PIC_BUTTON_Balance_UP");
            pictureBox_Balance.Size = new System.Drawing.Size(238, 58);
            pictureBox_Balance.Location = new Point(144, 182);
            pictureBox_Balance.Text = "Stretch";
            pictureBox_Balance.SizeMode = PictureBoxSizeMode.StretchImage;
            // Starts hidden; draw makes it visible only when SYS_Config.IsA4wdBed is true.
            pictureBox_Balance.Visible = false;
            pictureBox_Balance.MouseDown += ((EVENT_Load)(this.events)).MouseClick;
            #endregion

            #region Data Labels
            // Labels get no MouseDown handler. Their text is set here from current data and
            // rewritten on every redraw.
            label_RequestedLoad = new Label();
            label_RequestedLoad.Name = "Label_RequestedLoad";
            label_RequestedLoad.Text = SYS_Data.CMS.requestedLoad.ToString();
            label_RequestedLoad.Size = new System.Drawing.Size(280, 80);
            label_RequestedLoad.Location = new Point(140, 74);
            label_RequestedLoad.TextAlign = System.Drawing.ContentAlignment.TopRight;
            label_RequestedLoad.Font = new System.Drawing.Font("Courier New", 30, FontStyle.Regular);
            label_RequestedLoad.BackColor = Color.White;
            label_RequestedLoad.ForeColor = Color.Black;

            label_Speed = new Label();
            label_Speed.Name = "Label_Speed";
            label_Speed.Text = SYS_Data.DState.PIT_ControllerSpeed.ToString();
            label_Speed.Size = new System.Drawing.Size(120, 32);
            label_Speed.Location = new Point(146, 608);
            label_Speed.TextAlign = System.Drawing.ContentAlignment.TopRight;
            label_Speed.Font = new System.Drawing.Font("Courier New", 12, FontStyle.Regular);
            label_Speed.BackColor = Color.Black;
            label_Speed.ForeColor = Color.White;

            label_SpeedUnits = new Label();
            label_SpeedUnits.Name = "Label_SpeedUnits";
            label_SpeedUnits.Text = "[" + SYS_Data.DState.PIT_ControllerSpeed.GetUnitString() + "]";
            label_SpeedUnits.Size = new System.Drawing.Size(120, 38);
            label_SpeedUnits.Location = new Point(346, 596);
            label_SpeedUnits.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            label_SpeedUnits.Font = new System.Drawing.Font("FFX Rounded Light", 13, FontStyle.Regular);
            label_SpeedUnits.BackColor = Color.Black;
            label_SpeedUnits.ForeColor = Color.LightGray;
            #endregion

            #region Resolution PIC
            pictureBox_Resolution = new PictureBox();
            pictureBox_Resolution.Name = "PIC_Resolution";
            // Starting image matches the imageMatrix entry for "%coarse". redraw then replaces it
            // with the image for the current unit and resolution.
            pictureBox_Resolution.Image = SYS_Display.imageResource("PIC_RES_Inc_10_0__1_0_Green");
            pictureBox_Resolution.Size = new System.Drawing.Size(222, 82);
            pictureBox_Resolution.Location = new Point(158, 368);
            pictureBox_Resolution.Text = "Stretch";
            pictureBox_Resolution.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_Resolution.Visible = true;
            pictureBox_Resolution.MouseDown += ((EVENT_Load)(this.events)).MouseClick;
            #endregion

                //Dictionaries for MENU_Helper methods
            createDictionaries();

                //Picture box for background image
            pictureBox_Background = new PictureBox();
            // Name "PIC_Load" is the key used for index 11 in controlMatrix. This box has no event
            // handler.
            pictureBox_Background.Name = "PIC_Load";
            pictureBox_Background.Image = SYS_Display.imageResource("PIC_BACKGND_Load2WD");
            // Covers the whole 480x640 form from the origin. It is added after the other controls.
            pictureBox_Background.Size = new System.Drawing.Size(480, 640);
            pictureBox_Background.Text = "Stretch";
            pictureBox_Background.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_Background.Location = new Point(0, 0);
        }
        //********************************************************
        //NAME: createDictionaries
        //DESCRIPTION: Populates the dictionaries with key->value pairs
        //CALLED BY: Create
        //CALLS: none
        // PARAMETERS: string for label, int for window position
        //********************************************************
        public void createDictionaries()
        {
                //Dictionary for controls
            if (this.controlMatrix == null)
            {
                // Indices 0 to 11 follow the Add order in draw. Adding, removing or reordering a
                // control means changing both places together.
                this.controlMatrix = new Dictionary<string, int>();
                this.controlMatrix.Clear();
                this.controlMatrix.Add("Button_Back", 0);
                this.controlMatrix.Add("Button_Up", 1);
                this.controlMatrix.Add("Button_Right", 2);
                this.controlMatrix.Add("Button_Down", 3);
                this.controlMatrix.Add("Button_Left", 4);
                this.controlMatrix.Add("Button_Snap", 5);
                this.controlMatrix.Add("Button_Balance", 6);
                this.controlMatrix.Add("Label_RequestedLoad", 7);
                this.controlMatrix.Add("Label_Speed", 8);
                this.controlMatrix.Add("Label_SpeedUnits", 9);
                this.controlMatrix.Add("PIC_Resolution", 10);
                this.controlMatrix.Add("PIC_Load", 11);
            }

                //Dictionary for images
            if (this.imageMatrix == null)
            {
                // Only two keys exist, one per resolution type for the "%" unit string. Any other
                // unit/resolution combination has no image here.
                this.imageMatrix = new Dictionary<string, string>();
                this.imageMatrix.Clear();
                this.imageMatrix.Add("UnitImage_%fine", "PIC_RES_Inc_5_0__0_1_Green");
                this.imageMatrix.Add("UnitImage_%coarse", "PIC_RES_Inc_10_0__1_0_Green");
            }
        }
        #endregion
    }
    #endregion
}
