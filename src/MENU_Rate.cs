/*
 * Builds and refreshes a ramp-rate entry screen on the shared main form, with four arrow buttons,
 * a resolution image, a Snap button and rate and speed readouts. create builds the controls and
 * lookup tables once. draw clears the form and adds them in the order the controlMatrix indexes
 * assume. redraw refreshes the arrow and Snap highlights, the resolution image and the labels from
 * SYS_Data, passing inherited highlight counters to setButtonState by reference. moveCursor only
 * focuses the Back button.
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
    /// Controls are reached by index into DSP.mainForm.Controls, so redraw and moveCursor depend on
    /// draw having run for this screen.
    /// </summary>
    class MENU_Rate : MENU_Base
    {
        // Controls
        private System.Windows.Forms.PictureBox pictureBox_Back;
        private System.Windows.Forms.PictureBox pictureBox_ARROW_Up;
        private System.Windows.Forms.PictureBox pictureBox_ARROW_Right;
        private System.Windows.Forms.PictureBox pictureBox_ARROW_Down;
        private System.Windows.Forms.PictureBox pictureBox_ARROW_Left;
        private System.Windows.Forms.PictureBox pictureBox_Snap;
        /// <summary>
        /// The Balance button is created hidden but still added in draw, which keeps its index 6
        /// and every later index in step.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBox_Balance;
        private System.Windows.Forms.Label label_RequestedRampRate;
        private System.Windows.Forms.Label label_Speed;
        private System.Windows.Forms.Label label_SpeedUnits;
        /// <summary>
        /// Shows the image for the current ramp-rate unit and resolution type, and redraw replaces
        /// it on each call.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBox_Resolution;
        private System.Windows.Forms.PictureBox pictureBox_Background;


        #region Methods

        /// <summary>
        /// events must exist before create, which wires the picture boxes' MouseDown events to
        /// EVENT_Rate.MouseClick.
        /// </summary>
        public MENU_Rate(SYS_Display DSP)
            : base()
        {
            // Cache a link to the display class instance
            this.DSP = DSP;
            events = new EVENT_Rate(DSP);
            create();
        }
        /// <summary>
        /// Refreshes highlights and readouts. Every lookup goes through controlMatrix indexes, so
        /// it relies on draw having placed this screen's controls on the form.
        /// </summary>
        public override void redraw()
        {
            setBackButton(false);

            // Highlight the button while it is being pressed
            setButtonState(ref SnapStateTimer, "Button_Snap", "PIC_BUTTON_Snap_DOWN", "PIC_BUTTON_Snap_UP");

            // Handle arrow button activation state colors
            setButtonState(ref UpArrowStateTimer, "Button_Up", "PIC_ARROW_Up_RedHightlighted", "PIC_ARROW_Up_Yellow");
            setButtonState(ref RightArrowStateTimer, "Button_Right", "PIC_ARROW_Right_RedHightlighted", "PIC_ARROW_Right_Yellow");
            setButtonState(ref DownArrowStateTimer, "Button_Down", "PIC_ARROW_Down_RedHighlighted", "PIC_ARROW_Down_Yellow");
            setButtonState(ref LeftArrowStateTimer, "Button_Left", "PIC_ARROW_Left_RedHightlighted", "PIC_ARROW_Left_Yellow");

            // This is the current picture resolution display
            PictureBox pictureBox_Resolution = ((PictureBox)(DSP.mainForm.Controls[controlMatrix["PIC_Resolution"]]));
            pictureBox_Resolution.Image.Dispose();
            // The key joins UnitImage_, the unit string and the resolution type, and is read from
            // DSP.menuRate's imageMatrix. Example: unit string rampratekph with resolution type
            // fine gives UnitImage_rampratekphfine. A combination missing from the table makes the
            // Dictionary indexer throw KeyNotFoundException.
            pictureBox_Resolution.Image = SYS_Display.imageResource(DSP.menuRate.imageMatrix["UnitImage_" + SYS_Data.CMS.requestedRampRate.GetUnitString() + SYS_Data.CMS.requestedRampRate.ResolutionType.ToString()]);

            // Requested Rate, label is connected to CMS - so just fill it
            DSP.mainForm.Controls[controlMatrix["Label_RequestedRampRate"]].Text = SYS_Data.CMS.requestedRampRate.ToString();

            // Current Speed - Update from data
            DSP.mainForm.Controls[controlMatrix["Label_Speed"]].Text = SYS_Data.DState.PIT_ControllerSpeed.ToString();
            // Speed and units refresh on every call, with the units in brackets as create sets
            // them.
            DSP.mainForm.Controls[controlMatrix["Label_SpeedUnits"]].Text = "[" + SYS_Data.DState.PIT_ControllerSpeed.GetUnitString() + "]";
        }
        /// <summary>
        /// This screen has no cursor steps, so focus always goes to the Back button at index 0.
        /// </summary>
        public override void moveCursor()
        {
            // Default to the back button
            DSP.mainForm.Controls[controlMatrix["Button_Back"]].Focus();
        }

        /// <summary>
        /// Clears the form and re-adds the controls made in create. The Add order defines the
        /// controlMatrix indexes, and the background goes last so it lies behind the rest in
        /// WinForms z-order. Unlike the basic screen, this draw resets no state counter.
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
                // The old Snap image is disposed and the UP image takes its place, so the Snap
                // button is always drawn up when the screen is shown again.
                pictureBox_Snap.Image.Dispose();
                pictureBox_Snap.Image = SYS_Display.imageResource("PIC_BUTTON_Snap_UP");
            }

            // Add the controls
            mainForm.Controls.Add(pictureBox_Back);
            mainForm.Controls.Add(pictureBox_ARROW_Up);
            mainForm.Controls.Add(pictureBox_ARROW_Right);
            mainForm.Controls.Add(pictureBox_ARROW_Down);
            mainForm.Controls.Add(pictureBox_ARROW_Left);
            mainForm.Controls.Add(pictureBox_Snap);
            mainForm.Controls.Add(pictureBox_Balance);
            mainForm.Controls.Add(label_RequestedRampRate);
            mainForm.Controls.Add(label_Speed);
            mainForm.Controls.Add(label_SpeedUnits);
            mainForm.Controls.Add(pictureBox_Resolution);
            mainForm.Controls.Add(pictureBox_Background);
            

        }
        /// <summary>
        /// Builds all controls once on a 480x640 layout with fixed sizes and positions, takes the
        /// initial label text from SYS_Data.CMS and DState, then builds the lookup tables.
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
            this.pictureBox_Back.MouseDown += new System.Windows.Forms.MouseEventHandler(((EVENT_Rate)events).MouseClick);


            // pictureBox_ARROW_Up
            this.pictureBox_ARROW_Up = new System.Windows.Forms.PictureBox();
            // The arrow names Button_Up, Button_Right, Button_Down and Button_Left are the keys
            // redraw uses for their highlight images. Each arrow starts with its yellow image.
            this.pictureBox_ARROW_Up.Name = "Button_Up";
            this.pictureBox_ARROW_Up.Image = SYS_Display.imageResource("PIC_ARROW_Up_Yellow");
            this.pictureBox_ARROW_Up.Size = new System.Drawing.Size(110, 98);
            this.pictureBox_ARROW_Up.Location = new System.Drawing.Point(208, 270);
            this.pictureBox_ARROW_Up.Text = "Stretch";
            this.pictureBox_ARROW_Up.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox_ARROW_Up.Visible = true;
            this.pictureBox_ARROW_Up.MouseDown += new System.Windows.Forms.MouseEventHandler(((EVENT_Rate)events).MouseClick);


            // pictureBox_ARROW_Right
            this.pictureBox_ARROW_Right = new System.Windows.Forms.PictureBox();
            this.pictureBox_ARROW_Right.Name = "Button_Right";
            this.pictureBox_ARROW_Right.Image = SYS_Display.imageResource("PIC_ARROW_Right_Yellow");
            this.pictureBox_ARROW_Right.Size = new System.Drawing.Size(80, 90);
            this.pictureBox_ARROW_Right.Location = new System.Drawing.Point(382, 364);
            this.pictureBox_ARROW_Right.Text = "Stretch";
            this.pictureBox_ARROW_Right.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox_ARROW_Right.Visible = true;
            this.pictureBox_ARROW_Right.MouseDown += new System.Windows.Forms.MouseEventHandler(((EVENT_Rate)events).MouseClick);


            // pictureBox_ARROW_Down
            this.pictureBox_ARROW_Down = new System.Windows.Forms.PictureBox();
            this.pictureBox_ARROW_Down.Name = "Button_Down";
            this.pictureBox_ARROW_Down.Image = SYS_Display.imageResource("PIC_ARROW_Down_Yellow");
            this.pictureBox_ARROW_Down.Size = new System.Drawing.Size(110, 98);
            this.pictureBox_ARROW_Down.Location = new System.Drawing.Point(208, 450);
            this.pictureBox_ARROW_Down.Text = "Stretch";
            this.pictureBox_ARROW_Down.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox_ARROW_Down.Visible = true;
            this.pictureBox_ARROW_Down.MouseDown += new System.Windows.Forms.MouseEventHandler(((EVENT_Rate)events).MouseClick);


            // pictureBox_ARROW_Left
            this.pictureBox_ARROW_Left = new System.Windows.Forms.PictureBox();
            this.pictureBox_ARROW_Left.Name = "Button_Left";
            this.pictureBox_ARROW_Left.Image = SYS_Display.imageResource("PIC_ARROW_Left_Yellow");
            this.pictureBox_ARROW_Left.Size = new System.Drawing.Size(80, 90);
            this.pictureBox_ARROW_Left.Location = new System.Drawing.Point(72, 364);
            this.pictureBox_ARROW_Left.Text = "Stretch";
            this.pictureBox_ARROW_Left.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox_ARROW_Left.Visible = true;
            this.pictureBox_ARROW_Left.MouseDown += new System.Windows.Forms.MouseEventHandler(((EVENT_Rate)events).MouseClick);


            // pictureBox_Snap
            this.pictureBox_Snap = new System.Windows.Forms.PictureBox();
            this.pictureBox_Snap.Name = "Button_Snap";
            this.pictureBox_Snap.Image = SYS_Display.imageResource("PIC_BUTTON_Snap_UP");
            this.pictureBox_Snap.Size = new System.Drawing.Size(152, 36);
            this.pictureBox_Snap.Location = new System.Drawing.Point(328, 560);
            this.pictureBox_Snap.Text = "Stretch";
            this.pictureBox_Snap.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox_Snap.Visible = true;
            this.pictureBox_Snap.MouseDown += new System.Windows.Forms.MouseEventHandler(((EVENT_Rate)events).MouseClick);


            // pictureBox_Balance
            this.pictureBox_Balance = new System.Windows.Forms.PictureBox();
            this.pictureBox_Balance.Name = "Button_Balance";
            this.pictureBox_Balance.Image = SYS_Display.imageResource("PIC_BUTTON_Balance_UP");
            this.pictureBox_Balance.Size = new System.Drawing.Size(238, 58);
            this.pictureBox_Balance.Location = new System.Drawing.Point(144, 182);
            this.pictureBox_Balance.Text = "Stretch";
            this.pictureBox_Balance.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // Hidden at creation, and nothing in this class makes it visible.
            this.pictureBox_Balance.Visible = false;
            this.pictureBox_Balance.MouseDown += new System.Windows.Forms.MouseEventHandler(((EVENT_Rate)events).MouseClick);



            // label_RequestedRampRate - ACTION LABEL - 
            this.label_RequestedRampRate = new System.Windows.Forms.Label();
            this.label_RequestedRampRate.Name = "Label_RequestedRampRate";
            // This is initial text only; redraw copies SYS_Data.CMS.requestedRampRate into it on
            // each call.
            this.label_RequestedRampRate.Text = SYS_Data.CMS.requestedRampRate.ToString();
            this.label_RequestedRampRate.Size = new System.Drawing.Size(280, 80);
            this.label_RequestedRampRate.Location = new System.Drawing.Point(140, 74);
            this.label_RequestedRampRate.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.label_RequestedRampRate.Font = new System.Drawing.Font("Courier New", 30, System.Drawing.FontStyle.Regular);
            this.label_RequestedRampRate.BackColor = System.Drawing.Color.White;
            this.label_RequestedRampRate.ForeColor = System.Drawing.Color.Black;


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



            // pictureBox_Resolution
            this.pictureBox_Resolution = new System.Windows.Forms.PictureBox();
            this.pictureBox_Resolution.Name = "PIC_Resolution";
            // The initial resolution image is the same resource that both imageMatrix entries map
            // to.
            this.pictureBox_Resolution.Image = SYS_Display.imageResource("PIC_RES_Inc_10_0__1_0_Yellow");
            this.pictureBox_Resolution.Size = new System.Drawing.Size(222, 82);
            this.pictureBox_Resolution.Location = new System.Drawing.Point(158, 368);
            this.pictureBox_Resolution.Text = "Stretch";
            this.pictureBox_Resolution.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox_Resolution.Visible = true;
            // Unlike the labels, the resolution image also forwards MouseDown to
            // EVENT_Rate.MouseClick.
            this.pictureBox_Resolution.MouseDown += new System.Windows.Forms.MouseEventHandler(((EVENT_Rate)events).MouseClick);


            // pictureBox_Background
            this.pictureBox_Background = new System.Windows.Forms.PictureBox();
            // PIC_RampRate is its controlMatrix key, at index 11, and it gets no MouseDown
            // handler.
            this.pictureBox_Background.Name = "PIC_RampRate";
            this.pictureBox_Background.Image = SYS_Display.imageResource("PIC_BACKGND_Rate");
            this.pictureBox_Background.Size = new System.Drawing.Size(480, 640);
            this.pictureBox_Background.Location = new System.Drawing.Point(0, 0);
            this.pictureBox_Background.Text = "Stretch";
            this.pictureBox_Background.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;

            // The tables are built only when null, so repeated create calls keep the first tables.
            createDictionaries();
        }
        public void createDictionaries()
        {
            // Create controlMatrix if needed
            if (controlMatrix == null)
            {
                // Indexes follow draw's Add order exactly. Adding a control means adding it in
                // draw at the matching position and shifting every later index. Example:
                // PIC_Resolution is 10 because it is the eleventh control added.
                controlMatrix = new Dictionary<string, int>();

                controlMatrix.Clear();
                controlMatrix.Add("Button_Back", 0);
                controlMatrix.Add("Button_Up", 1);
                controlMatrix.Add("Button_Right", 2);
                controlMatrix.Add("Button_Down", 3);
                controlMatrix.Add("Button_Left", 4);
                controlMatrix.Add("Button_Snap", 5);
                controlMatrix.Add("Button_Balance", 6);
                controlMatrix.Add("Label_RequestedRampRate", 7);
                controlMatrix.Add("Label_Speed", 8);
                controlMatrix.Add("Label_SpeedUnits", 9);
                controlMatrix.Add("PIC_Resolution", 10);
                controlMatrix.Add("PIC_RampRate", 11);
            }

            // Create imageMatrix if needed
            if (imageMatrix == null)
            {
                imageMatrix = new Dictionary<string, string>();

                imageMatrix.Clear();

                // Both resolution types for this unit map to the same image. These are the only
                // unit and resolution keys, so redraw throws for any other pairing.
                imageMatrix.Add("UnitImage_rampratekphfine", "PIC_RES_Inc_10_0__1_0_Yellow");
                imageMatrix.Add("UnitImage_rampratekphcoarse", "PIC_RES_Inc_10_0__1_0_Yellow");
            }
        }
        #endregion

    }
}
