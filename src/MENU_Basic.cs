/*
 * Builds and refreshes a five-step load and ramp control screen on the shared main form. create
 * builds the controls and the two lookup tables once. draw clears the form and re-adds the
 * controls in the order that the controlMatrix indexes depend on. redraw refreshes button images
 * and labels from SYS_Data on each call. moveCursor applies the current menuPosition by writing a
 * requested mode to SYS_Data.CMS and swapping the status icon. State passes between calls through
 * menuPosition and two counters, which moveCursor sets and redraw consumes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Forms;
using System.Drawing;
using OpenNETCF.Net;

namespace CommandModule
{
    /// <summary>
    /// Controls are looked up by position in DSP.mainForm.Controls, so redraw and moveCursor rely
    /// on draw having placed this screen's controls there in its own order.
    /// </summary>
    class MENU_Basic : MENU_Base
    {
        #region Definitions

        /// <summary>
        /// Step sequence of the state button, starting at 1. The member names also serve as
        /// imageMatrix key prefixes through ToString, so renaming a member breaks the image lookup
        /// in redraw.
        /// </summary>
        public enum MENU_POSITION
        {
            LoadOffStart = 1,
            LoadHoldStart,
            RampUp,
            LoadHoldEnd,
            LoadOffEnd
        };

        #endregion


        #region Public members

        
        /// <summary>
        /// Current step. moveCursor turns it into a requested mode and a status icon, and redraw
        /// sets it back to LoadOffStart when the post-ramp countdown reaches zero.
        /// </summary>
        public MENU_POSITION menuPosition;
        /// <summary>
        /// Number of redraw calls a timed highlight lasts. It sets both the state-button highlight
        /// and how long the LoadOffEnd icon stays. Example: moveCursor sets the status counter to
        /// 4, and it reaches 0 on the fourth redraw after that.
        /// </summary>
        public const byte BUTTON_TIMER_RampReload = 4;
        /// <summary>
        /// Highlight counter for the state button. moveCursor sets it, redraw passes it by
        /// reference to setButtonState, and draw sets it to 0 so the button first appears up.
        /// </summary>
        public byte StateButtonStateTimer;
        /// <summary>
        /// Becomes nonzero only when moveCursor reaches LoadOffEnd. redraw decrements it and, at
        /// zero, restores the first status icon and step.
        /// </summary>
        public byte StatusButtonStateTimer;

        #endregion

        #region Private members

        // Controls
        private System.Windows.Forms.PictureBox pictureBox_Back;
        private System.Windows.Forms.PictureBox pictureBox_Basic_RampHold;
        private System.Windows.Forms.PictureBox pictureBox_Status;
        /// <summary>
        /// The Snap button's highlight follows the inherited SnapStateTimer, and draw resets its
        /// image to UP.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBox_Snap;
        private System.Windows.Forms.PictureBox pictureBox_Basic_Rate;
        private System.Windows.Forms.Label label_RequestedRate;
        private System.Windows.Forms.Label label_Speed;
        private System.Windows.Forms.Label label_SpeedUnits;
        /// <summary>
        /// A full-screen 480x640 image. draw adds it last, and earlier entries in a WinForms
        /// Controls collection sit higher in z-order, so it lies behind every other control.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBox_Background;

        #endregion


        #region Methods

        /// <summary>
        /// Stores the display, creates the event object and builds all controls. events must be
        /// assigned before create, because create binds the picture boxes' MouseDown handlers to
        /// it.
        /// </summary>
        public MENU_Basic(SYS_Display DSP)
            : base()
        {
            // Cache a link to the display class instance
            this.DSP = DSP;
            events = new EVENT_Basic(DSP);
            create();
        }
        public override void redraw()
        {
            setBackButton(false);

            // Highlight the button while it is being pressed
            setButtonState(ref SnapStateTimer, "Button_Snap", "PIC_BUTTON_Snap_DOWN", "PIC_BUTTON_Snap_UP");

            
            // State Button
            setButtonState(ref StateButtonStateTimer, "Button_State", imageMatrix[menuPosition.ToString() + "_DOWN"], imageMatrix[menuPosition.ToString() + "_UP"]);
        
            // Set the state icon animation
            if (StatusButtonStateTimer > 0)
            {
                // The status icon is found at index 2 from controlMatrix, which is valid only
                // while the form holds this screen's controls in draw's order.
                PictureBox status = ((PictureBox)(DSP.mainForm.Controls[controlMatrix["Icon_Status"]]));

                StatusButtonStateTimer--;

                // Worked case: at LoadOffEnd, moveCursor sets the counter to 4, and the following
                // redraws leave 3, 2, 1, then 0. On that last call the icon and step return to the
                // start. moveCursor is not called here, so the requested mode stays noLoad, which
                // is also the mode LoadOffStart requests.
                if (StatusButtonStateTimer == 0)
                {
                    // Reset image to state 1 icon
                    status.Image.Dispose();
                    status.Image = SYS_Display.imageResource("PIC_BASIC_Status1");
                    menuPosition = MENU_POSITION.LoadOffStart;
                }
            }
            
            Control control;

            // Rate Button State - Disable and re-label if in normal mode
            control = DSP.mainForm.Controls[controlMatrix["Button_Rate"]];
            // The rate button can be enabled only in Normal or Unknown shootout mode. Every other
            // mode shows the OFF image and disables it.
            if (SYS_Data.DState.PC_ShootoutMode == SYS_PCShootoutMode.Normal ||
                SYS_Data.DState.PC_ShootoutMode == SYS_PCShootoutMode.Unknown)
            {
                // The listed steps are all members except RampUp. So in Normal or Unknown mode the
                // button is disabled during RampUp and for any value outside the enum.
                if (menuPosition == MENU_POSITION.LoadOffStart ||
                    menuPosition == MENU_POSITION.LoadOffEnd ||
                    menuPosition == MENU_POSITION.LoadHoldStart ||
                    menuPosition == MENU_POSITION.LoadHoldEnd)
                {
                    ((PictureBox)control).Image.Dispose();
                    ((PictureBox)control).Image = SYS_Display.imageResource("PIC_BUTTON_Basic_Rate_UP");
                    control.Enabled = true;
                }
                else
                {
                    ((PictureBox)control).Image.Dispose();
                    ((PictureBox)control).Image = SYS_Display.imageResource("PIC_BUTTON_Basic_Rate_OFF");
                    control.Enabled = false;
                }
            }
            else
            {
                ((PictureBox)control).Image.Dispose();
                ((PictureBox)control).Image = SYS_Display.imageResource("PIC_BUTTON_Basic_Rate_OFF");
                control.Enabled = false;
            }

            // Requested Rate - Update from data
            control = DSP.mainForm.Controls[controlMatrix["Label_RequestedRate"]];
            // The rate label reads SYS_Data.getCurrentRampRate on every redraw, while the rate
            // screen shows SYS_Data.CMS.requestedRampRate.
            control.Text = SYS_Data.getCurrentRampRate().ToString();

            // Current Speed - Update from data
            control = DSP.mainForm.Controls[controlMatrix["Label_Speed"]];
            control.Text = SYS_Data.DState.PIT_ControllerSpeed.ToString();

            // Current Speed Units - Update from data
            control = DSP.mainForm.Controls[controlMatrix["Label_SpeedUnits"]];
            // The unit text is wrapped in brackets both here and in create, so the two places must
            // change together to match.
            control.Text = "[" + SYS_Data.DState.PIT_ControllerSpeed.GetUnitString() + "]";

        }
        /// <summary>
        /// Applies menuPosition. Each step writes a requested mode into SYS_Data.CMS and shows its
        /// own status image, Status1 to Status5 in enum order. Afterwards the state-button
        /// highlight is armed and that button gets focus.
        /// </summary>
        public override void moveCursor()
        {
            // Update the status image
            switch (menuPosition)
            {
                case MENU_POSITION.LoadOffStart:
                    // Both load-off steps request noLoad and both hold steps request rampHold.
                    // Only RampUp requests rampUp.
                    SYS_Data.CMS.requestedMode.Mode = UNITS_Mode.noLoad;
                    ((PictureBox)(DSP.mainForm.Controls[controlMatrix["Icon_Status"]])).Image.Dispose();
                    ((PictureBox)(DSP.mainForm.Controls[controlMatrix["Icon_Status"]])).Image = SYS_Display.imageResource("PIC_BASIC_Status1");
                    break;
                case MENU_POSITION.LoadHoldStart:
                    SYS_Data.CMS.requestedMode.Mode = UNITS_Mode.rampHold;
                    ((PictureBox)(DSP.mainForm.Controls[controlMatrix["Icon_Status"]])).Image.Dispose();
                    ((PictureBox)(DSP.mainForm.Controls[controlMatrix["Icon_Status"]])).Image = SYS_Display.imageResource("PIC_BASIC_Status2");
                    // Disable Back button when attempting to ramp
                    DSP.mainForm.Controls[controlMatrix["Button_Back"]].Enabled = false;
                    break;
                case MENU_POSITION.RampUp:
                    SYS_Data.CMS.requestedMode.Mode = UNITS_Mode.rampUp;
                    ((PictureBox)(DSP.mainForm.Controls[controlMatrix["Icon_Status"]])).Image.Dispose();
                    ((PictureBox)(DSP.mainForm.Controls[controlMatrix["Icon_Status"]])).Image = SYS_Display.imageResource("PIC_BASIC_Status3");
                    break;
                case MENU_POSITION.LoadHoldEnd:
                    SYS_Data.CMS.requestedMode.Mode = UNITS_Mode.rampHold;
                    ((PictureBox)(DSP.mainForm.Controls[controlMatrix["Icon_Status"]])).Image.Dispose();
                    ((PictureBox)(DSP.mainForm.Controls[controlMatrix["Icon_Status"]])).Image = SYS_Display.imageResource("PIC_BASIC_Status4");
                    break;
                case MENU_POSITION.LoadOffEnd:
                    SYS_Data.CMS.requestedMode.Mode = UNITS_Mode.noLoad;
                    ((PictureBox)(DSP.mainForm.Controls[controlMatrix["Icon_Status"]])).Image.Dispose();
                    ((PictureBox)(DSP.mainForm.Controls[controlMatrix["Icon_Status"]])).Image = SYS_Display.imageResource("PIC_BASIC_Status5");
                    // Starts the countdown that redraw uses to return to LoadOffStart. The Back
                    // button, disabled at LoadHoldStart, is enabled again in this step.
                    StatusButtonStateTimer = BUTTON_TIMER_RampReload;
                    // Enable Back button when ramping completes
                    DSP.mainForm.Controls[controlMatrix["Button_Back"]].Enabled = true;
                    break;
            }


            // Highlight the state button during cursoring
            StateButtonStateTimer = BUTTON_TIMER_RampReload;

            // Focus goes to the state button after every step, found through its controlMatrix
            // index.
            DSP.mainForm.Controls[controlMatrix["Button_State"]].Focus();
        }

        /// <summary>
        /// Rebuilds the form's control list from the controls made in create. The Add order must
        /// match the indexes in createDictionaries, because every lookup goes through
        /// DSP.mainForm.Controls[index].
        /// </summary>
        public override void draw()
        {
            MainForm mainForm = DSP.mainForm;

            // Remove all of the components
            mainForm.Controls.Clear();

            // Reset "Button timers"
            // Only needed for controls that should draw with their down state on initial drawing of menu
            // Must be defined in redraw.
            // Snap State Timer will be reset in the screen move.
            if (pictureBox_Snap != null && pictureBox_Snap.Image != null)
            {
                // The previous Snap image is disposed before it is replaced, so its bitmap
                // resources are released rather than left for collection.
                pictureBox_Snap.Image.Dispose();
                pictureBox_Snap.Image = SYS_Display.imageResource("PIC_BUTTON_Snap_UP");
            }

            // Add the controls
            mainForm.Controls.Add(pictureBox_Back);
            // Index 1 is the state button. Its Name, Button_State, is the controlMatrix key, not
            // its field name.
            mainForm.Controls.Add(pictureBox_Basic_RampHold);
            mainForm.Controls.Add(pictureBox_Status);
            mainForm.Controls.Add(pictureBox_Snap);
            mainForm.Controls.Add(pictureBox_Basic_Rate);
            mainForm.Controls.Add(label_RequestedRate);
            mainForm.Controls.Add(label_Speed);
            mainForm.Controls.Add(label_SpeedUnits);

            mainForm.Controls.Add(pictureBox_Background);

            // Reset button timers
            // State Button needs to be set if it the button should be down when drawing screen (it used to be "activated inside redraw")
            StateButtonStateTimer = 0;

        }
        /// <summary>
        /// Builds every control once, with fixed pixel sizes and positions on a 480x640 layout, and
        /// sets the initial label text from SYS_Data. draw reuses these controls instead of
        /// recreating them.
        /// </summary>
        public override void create()
        {
            // pictureBox_Back
            this.pictureBox_Back = new System.Windows.Forms.PictureBox();
            this.pictureBox_Back.Name = "Button_Back";
            this.pictureBox_Back.Image = SYS_Display.imageResource("PIC_BUTTON_Back_UP_Comms");
            this.pictureBox_Back.Size = new System.Drawing.Size(124, 114);
            this.pictureBox_Back.Location = new System.Drawing.Point(0, 526);
            this.pictureBox_Back.Text = "Stretch";
            this.pictureBox_Back.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox_Back.Visible = true;
            // Every picture box except the background forwards MouseDown to the same
            // EVENT_Basic.MouseClick handler. The labels get no handler.
            this.pictureBox_Back.MouseDown += new System.Windows.Forms.MouseEventHandler(((EVENT_Basic)events).MouseClick);


            // pictureBox_Basic_RampHold - ACTION BUTTON - 
            this.pictureBox_Basic_RampHold = new System.Windows.Forms.PictureBox();
            // redraw and moveCursor use Button_State as the key. This button's images are later
            // chosen from imageMatrix by step.
            this.pictureBox_Basic_RampHold.Name = "Button_State";
            this.pictureBox_Basic_RampHold.Image = SYS_Display.imageResource("PIC_BUTTON_Basic_RampHold_UP");
            this.pictureBox_Basic_RampHold.Size = new System.Drawing.Size(282, 138);
            this.pictureBox_Basic_RampHold.Location = new System.Drawing.Point(132, 364);
            this.pictureBox_Basic_RampHold.Text = "Stretch";
            this.pictureBox_Basic_RampHold.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox_Basic_RampHold.Visible = true;
            this.pictureBox_Basic_RampHold.MouseDown += ((EVENT_Basic)this.events).MouseClick;


            // pictureBox_Status
            this.pictureBox_Status = new System.Windows.Forms.PictureBox();
            this.pictureBox_Status.Name = "Icon_Status";
            // Starts on Status5, the LoadOffEnd icon, until moveCursor or the redraw countdown
            // replaces it.
            this.pictureBox_Status.Image = SYS_Display.imageResource("PIC_BASIC_Status5");
            this.pictureBox_Status.Size = new System.Drawing.Size(174, 212);
            this.pictureBox_Status.Location = new System.Drawing.Point(56, 82);
            this.pictureBox_Status.Text = "Stretch";
            this.pictureBox_Status.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox_Status.Visible = true;
            this.pictureBox_Status.MouseDown += new System.Windows.Forms.MouseEventHandler(((EVENT_Basic)events).MouseClick);


            // pictureBox_Snap
            this.pictureBox_Snap = new System.Windows.Forms.PictureBox();
            this.pictureBox_Snap.Name = "Button_Snap";
            this.pictureBox_Snap.Image = SYS_Display.imageResource("PIC_BUTTON_Snap_UP");
            this.pictureBox_Snap.Size = new System.Drawing.Size(152, 36);
            this.pictureBox_Snap.Location = new System.Drawing.Point(328, 560);
            this.pictureBox_Snap.Text = "Stretch";
            this.pictureBox_Snap.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox_Snap.Visible = true;
            this.pictureBox_Snap.MouseDown += new System.Windows.Forms.MouseEventHandler(((EVENT_Basic)events).MouseClick);


            // pictureBox_Basic_Rate
            this.pictureBox_Basic_Rate = new System.Windows.Forms.PictureBox();
            this.pictureBox_Basic_Rate.Name = "Button_Rate";
            this.pictureBox_Basic_Rate.Image = SYS_Display.imageResource("PIC_BUTTON_Basic_Rate_UP");
            this.pictureBox_Basic_Rate.Size = new System.Drawing.Size(164, 74);
            this.pictureBox_Basic_Rate.Location = new System.Drawing.Point(316, 86);
            this.pictureBox_Basic_Rate.Text = "Stretch";
            this.pictureBox_Basic_Rate.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox_Basic_Rate.Visible = true;
            this.pictureBox_Basic_Rate.MouseDown += new System.Windows.Forms.MouseEventHandler(((EVENT_Basic)events).MouseClick);




            // Label_RequestedRate
            this.label_RequestedRate = new System.Windows.Forms.Label();
            this.label_RequestedRate.Name = "Label_RequestedRate";
            // This is initial text only; redraw overwrites it on each call.
            this.label_RequestedRate.Text = SYS_Data.getCurrentRampRate().ToString();
            this.label_RequestedRate.Size = new System.Drawing.Size(130, 46);
            this.label_RequestedRate.Location = new System.Drawing.Point(344, 218);
            this.label_RequestedRate.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.label_RequestedRate.Font = new System.Drawing.Font("Courier New", 16, System.Drawing.FontStyle.Regular);
            this.label_RequestedRate.BackColor = System.Drawing.Color.White;
            this.label_RequestedRate.ForeColor = System.Drawing.Color.Black;


            // label_Speed
            this.label_Speed = new System.Windows.Forms.Label();
            this.label_Speed.Name = "Label_Speed";
            this.label_Speed.Text = SYS_Data.DState.PIT_ControllerSpeed.ToString();
            this.label_Speed.Size = new System.Drawing.Size(120, 32);
            this.label_Speed.Location = new System.Drawing.Point(146, 608);
            this.label_Speed.TextAlign = ContentAlignment.TopRight;
            this.label_Speed.Font = new System.Drawing.Font("Courier New", 12, System.Drawing.FontStyle.Regular);
            this.label_Speed.BackColor = System.Drawing.Color.Black;
            this.label_Speed.ForeColor = System.Drawing.Color.White;

            // label_SpeedUnits
            this.label_SpeedUnits = new System.Windows.Forms.Label();
            this.label_SpeedUnits.Name = "Label_SpeedUnits";
            this.label_SpeedUnits.Text = "[" + SYS_Data.DState.PIT_ControllerSpeed.GetUnitString() + "]";
            this.label_SpeedUnits.Size = new System.Drawing.Size(120, 38);
            this.label_SpeedUnits.Location = new System.Drawing.Point(346, 596);
            this.label_SpeedUnits.TextAlign = ContentAlignment.TopCenter;
            this.label_SpeedUnits.Font = new System.Drawing.Font("FFX Rounded Light", 13, System.Drawing.FontStyle.Regular);
            this.label_SpeedUnits.BackColor = System.Drawing.Color.Black;
            this.label_SpeedUnits.ForeColor = System.Drawing.Color.LightGray;


            // pictureBox_Background
            this.pictureBox_Background = new System.Windows.Forms.PictureBox();
            // PIC_Basic is the controlMatrix key for index 8. This box has no MouseDown handler
            // and no explicit Visible setting.
            this.pictureBox_Background.Name = "PIC_Basic";
            this.pictureBox_Background.Image = SYS_Display.imageResource("PIC_BACKGND_Basic");
            this.pictureBox_Background.Size = new System.Drawing.Size(480, 640);
            this.pictureBox_Background.Location = new System.Drawing.Point(0, 0);
            this.pictureBox_Background.Text = "Stretch";
            this.pictureBox_Background.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;


            // Runs after the controls exist. The tables are built only when null, so later create
            // calls keep the existing ones.
            createDictionaries();
        }
        public void createDictionaries()
        {
            // Create controlMatrix if needed
            if (controlMatrix == null)
            {
                // Each index is the control's position in draw's Add sequence. Example:
                // Icon_Status is 2 because pictureBox_Status is the third control added.
                controlMatrix = new Dictionary<string, int>();

                controlMatrix.Clear();
                controlMatrix.Add("Button_Back", 0);
                controlMatrix.Add("Button_State", 1);
                controlMatrix.Add("Icon_Status", 2);
                controlMatrix.Add("Button_Snap", 3);
                controlMatrix.Add("Button_Rate", 4);
                controlMatrix.Add("Label_RequestedRate", 5);
                controlMatrix.Add("Label_Speed", 6);
                controlMatrix.Add("Label_SpeedUnits", 7);
                controlMatrix.Add("PIC_Basic", 8);
            }

            // Create imageMatrix if needed
            if (imageMatrix == null)
            {
                imageMatrix = new Dictionary<string, string>();

                imageMatrix.Clear();

                // Keys are a step name plus _UP or _DOWN, matching menuPosition.ToString() in
                // redraw. Each _DOWN image names the mode moveCursor requests for that step. For
                // the first four steps the _UP image names the next step's mode: LoadOffStart_UP
                // shows RampHold, which LoadHoldStart requests.
                imageMatrix.Add("LoadOffStart_UP", "PIC_BUTTON_Basic_RampHold_UP");
                imageMatrix.Add("LoadOffStart_DOWN", "PIC_BUTTON_Basic_NoLoad_DOWN");

                imageMatrix.Add("LoadHoldStart_UP", "PIC_BUTTON_Basic_RampUp_UP");
                imageMatrix.Add("LoadHoldStart_DOWN", "PIC_BUTTON_Basic_RampHold_DOWN");

                imageMatrix.Add("RampUp_UP", "PIC_BUTTON_Basic_RampHold_UP");
                imageMatrix.Add("RampUp_DOWN", "PIC_BUTTON_Basic_RampUp_DOWN");

                imageMatrix.Add("LoadHoldEnd_UP", "PIC_BUTTON_Basic_NoLoad_UP");
                imageMatrix.Add("LoadHoldEnd_DOWN", "PIC_BUTTON_Basic_RampHold_DOWN");

                // LoadOffEnd shares both of its images with LoadOffStart.
                imageMatrix.Add("LoadOffEnd_UP", "PIC_BUTTON_Basic_RampHold_UP");
                imageMatrix.Add("LoadOffEnd_DOWN", "PIC_BUTTON_Basic_NoLoad_DOWN");

            }
        }
        #endregion

    }
}
