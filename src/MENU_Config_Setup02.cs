/*
 * Builds and runs one configuration screen: speed, load and sound indicators, each with a change
 * button beside it, plus a navigation column, back and snap buttons, and a speed readout. create()
 * builds every control once and fills two lookup tables. controlMatrix maps control names to their
 * index in the form's control collection and to their cursor neighbours. imageMatrix maps a button
 * name plus Up, Off or Down to an image resource. draw() clears the form, re-adds the controls in
 * a fixed order so those indices hold, then shows the indicators and puts the cursor on the second
 * navigation button; redraw() refreshes button images and the speed labels, and moveCursor() swaps
 * highlight images between oldButton and currentButton.
 */
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using OpenNETCF.Net.NetworkInformation;
using CommandModule;

namespace CommandModule
{
    /// <summary>
    /// Relies on MENU_Base for DSP, events, controlMatrix, imageMatrix, setButtonState and
    /// setBackButton, none of which are declared here. Several methods read the dictionaries
    /// through DSP.currentMenu, so those reads reach this class's tables when this menu is
    /// DSP.currentMenu.
    /// </summary>
    internal class MENU_Config_Setup02 : MENU_Base
    {
        /// <summary>
        /// Button that moveCursor last drew as highlighted; the next move switches it to its Off
        /// image. draw() starts it out as the same control as currentButton.
        /// </summary>
        public PictureBox oldButton;
        /// <summary>
        /// Button the cursor is on. Callers set it to the new target before calling moveCursor.
        /// When it is one of the three change buttons, redraw() rests it on the Up image instead of
        /// Off.
        /// </summary>
        public PictureBox currentButton;

        /// <summary>
        /// Press timers passed by ref to setButtonState in redraw() together with a Down and a
        /// resting image name, so that call can read and change them; as bytes they hold 0 to 255.
        /// </summary>
        public byte SpeedChangeTimer = 0;
        public byte LoadChangeTimer = 0;
        public byte AudibleChangeTimer = 0;

        /// <summary>
        /// Status icons start hidden and become visible only through the update_ methods; they get
        /// no MouseDown handler.
        /// </summary>
        private PictureBox pictureBox_SpeedStatus;
        private PictureBox pictureBox_SpeedChange;

        private PictureBox pictureBox_LoadStatus;
        private PictureBox pictureBox_LoadChange;

        private PictureBox pictureBox_AudibleStatus;
        private PictureBox pictureBox_AudibleChange;

        private PictureBox pictureBox_NavSetup01;
        private PictureBox pictureBox_NavSetup02;
        private PictureBox pictureBox_NavSetup03;
        private PictureBox pictureBox_NavSetupExit;

        private PictureBox pictureBox_Back;
        private PictureBox pictureBox_Snap;

        private Label label_Speed;
        private Label label_SpeedUnits;

        private PictureBox pictureBox_Background;

        /// <summary>
        /// events must be assigned before create(), because create() casts it to
        /// EVENT_Config_Setup02 to wire each button's MouseDown handler.
        /// </summary>
        public MENU_Config_Setup02(SYS_Display DSP)
        {
            this.DSP = DSP;
            this.events = new EVENT_Config_Setup02(DSP);

            this.create();

        }

        /// <summary>
        /// Refreshes state without rebuilding controls. Each change button gets its press timer,
        /// its Down image and a resting image: Up when currentButton is that button, Off otherwise,
        /// so the cursor highlight survives the refresh. For example, with the cursor on
        /// Button_LoadChange, Load rests on Up while Speed and Audible rest on Off. The navigation
        /// buttons are not touched here.
        /// </summary>
        public override void redraw()
        {
            setBackButton(false);

            // Snap uses MENU_Base.SnapStateTimer, a static on the base class and not a field of
            // this menu, and its resting image in this call is Up whatever the cursor position.
            setButtonState(ref MENU_Base.SnapStateTimer, "Button_Snap", "PIC_BUTTON_Snap_DOWN", "PIC_BUTTON_Snap_UP");

            //=====================================================

            if (currentButton.Name == "Button_SpeedChange")
                setButtonState(ref this.SpeedChangeTimer, "Button_SpeedChange", "PIC_BUTTON_Setup02_SpeedChange_DOWN", "PIC_BUTTON_Setup02_SpeedChange_UP");
            else
                setButtonState(ref this.SpeedChangeTimer, "Button_SpeedChange", "PIC_BUTTON_Setup02_SpeedChange_DOWN", "PIC_BUTTON_Setup02_SpeedChange_OFF");

            //=====================================================

            if (currentButton.Name == "Button_LoadChange")
                setButtonState(ref this.LoadChangeTimer, "Button_LoadChange", "PIC_BUTTON_Setup02_LoadChange_DOWN", "PIC_BUTTON_Setup02_LoadChange_UP");
            else
                setButtonState(ref this.LoadChangeTimer, "Button_LoadChange", "PIC_BUTTON_Setup02_LoadChange_DOWN", "PIC_BUTTON_Setup02_LoadChange_OFF");

            //=====================================================

            if (currentButton.Name == "Button_AudibleChange")
                setButtonState(ref this.AudibleChangeTimer, "Button_AudibleChange", "PIC_BUTTON_Setup02_AudibleChange_DOWN", "PIC_BUTTON_Setup02_AudibleChange_UP");
            else
                setButtonState(ref this.AudibleChangeTimer, "Button_AudibleChange", "PIC_BUTTON_Setup02_AudibleChange_DOWN", "PIC_BUTTON_Setup02_AudibleChange_OFF");

            //=====================================================

            DSP.mainForm.Controls[controlMatrix["Label_Speed"]].Text = SYS_Data.DState.PIT_ControllerSpeed.ToString();
            // Both labels are found by their indices 12 and 13, so each refresh shows the current
            // PIT_ControllerSpeed value and unit string; create() set the text only once.
            DSP.mainForm.Controls[controlMatrix["Label_SpeedUnits"]].Text = "[" + SYS_Data.DState.PIT_ControllerSpeed.GetUnitString() + "]";
        }

        /// <summary>
        /// Moves the highlight: the previous button goes to Off, the new one goes to Up and
        /// receives focus. currentButton must already hold the target and oldButton the previous
        /// button. Both names need Off and Up entries in imageMatrix, which only the three change
        /// buttons and four navigation buttons have. When both are the same control, as when a
        /// navigation entry points a button at itself, Off is set and at once replaced by Up, so
        /// the button stays highlighted.
        /// </summary>
        public override void moveCursor()
        {
            // Each replaced image is disposed first so its bitmap is released right away instead
            // of at finalization; the null check covers a button with no image yet.
            if (this.oldButton.Image != null)
                this.oldButton.Image.Dispose();
            // The key is the button name plus "Off", looked up through DSP.currentMenu; e.g.
            // Button_NavSetup03 gives Button_NavSetup03Off, which maps to
            // PIC_BUTTON_Config_NavSetup03_OFF.
            this.oldButton.Image = SYS_Display.imageResource(DSP.currentMenu.imageMatrix[this.oldButton.Name + "Off"]);

            if (this.currentButton.Image != null)
                this.currentButton.Image.Dispose();
            this.currentButton.Image = SYS_Display.imageResource(DSP.currentMenu.imageMatrix[this.currentButton.Name + "Up"]);

            this.currentButton.Focus();
            // Recording the new button here lets the next call switch it back to Off; without it
            // the earlier highlight would stay on screen.
            this.oldButton = this.currentButton;

            return;
        }

        /// <summary>
        /// Shows the speed indicator as fine or coarse from SYS_Config.SpeedResolution. The icon is
        /// fetched by index 0 from the form's controls, so this works only after draw() has added
        /// them in order.
        /// </summary>
        public void update_SpeedStatus()
        {
            PictureBox statusIcon = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Icon_SpeedStatus"]];

            // A resolution other than fine or coarse leaves the icon with whatever image it
            // already has.
            switch (SYS_Config.SpeedResolution)
            {
                case RESOLUTION_TYPE.fine:
                    // Disposes without a null check, relying on the icon holding an image;
                    // create() gives it one and each branch replaces the image it disposes.
                    statusIcon.Image.Dispose();
                    statusIcon.Image = SYS_Display.imageResource("PIC_CONFIG_Indicator_SpeedFine");
                    break;
                case RESOLUTION_TYPE.coarse:
                    statusIcon.Image.Dispose();
                    statusIcon.Image = SYS_Display.imageResource("PIC_CONFIG_Indicator_SpeedCoarse");
                    break;
            }
            // The icon was created hidden; it is made visible here even when neither case matched.
            statusIcon.Visible = true;
        }

        /// <summary>
        /// Same pattern as update_SpeedStatus, using SYS_Config.LoadResolution and the icon at
        /// index 2.
        /// </summary>
        public void update_LoadStatus()
        {
            PictureBox statusIcon = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Icon_LoadStatus"]];

            switch (SYS_Config.LoadResolution)
            {
                case RESOLUTION_TYPE.fine:
                    statusIcon.Image.Dispose();
                    statusIcon.Image = SYS_Display.imageResource("PIC_CONFIG_Indicator_LoadFine");
                    break;
                case RESOLUTION_TYPE.coarse:
                    statusIcon.Image.Dispose();
                    statusIcon.Image = SYS_Display.imageResource("PIC_CONFIG_Indicator_LoadCoarse");
                    break;
            }
            statusIcon.Visible = true;
        }

        /// <summary>
        /// Shows AllowSounds on the icon at index 4; since it is a bool, one of the two images is
        /// always chosen, unlike the resolution switches.
        /// </summary>
        public void update_AudibleStatus()
        {
            PictureBox statusIcon = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Icon_AudibleStatus"]];

            if (SYS_Config.AllowSounds)
            {
                statusIcon.Image.Dispose();
                statusIcon.Image = SYS_Display.imageResource("PIC_CONFIG_Indicator_AudibleOn");
            }
            else
            {
                statusIcon.Image.Dispose();
                statusIcon.Image = SYS_Display.imageResource("PIC_CONFIG_Indicator_AudibleOff");
            }
            statusIcon.Visible = true;

            return;
        }

        /// <summary>
        /// Puts this screen on the form from scratch, resets button images to their starting
        /// states, places the cursor on the second navigation button, and sets the requested units
        /// mode to noLoad.
        /// </summary>
        public override void draw()
        {
            MainForm mainForm = DSP.mainForm;
            // Clearing first and then adding in the fixed order below gives each control the index
            // controlMatrix records, from SpeedStatus at 0 to the background at 14. Adding,
            // removing or reordering a control here needs the same change in createDictionaries.
            mainForm.Controls.Clear();

            // Be sure the SNAP button is not depressed...
            if (this.pictureBox_Snap != null)
                if (this.pictureBox_Snap.Image != null)
                {
                    // Resets Snap to its Up image so a pressed look left over from earlier does
                    // not come back; the null checks skip this when the box or its image is
                    // missing.
                    this.pictureBox_Snap.Image.Dispose();
                    this.pictureBox_Snap.Image = SYS_Display.imageResource("PIC_BUTTON_Snap_UP");
                }

            //====================
            //===BUILD OBJECTS
            //====================

                mainForm.Controls.Add(this.pictureBox_SpeedStatus);
                mainForm.Controls.Add(this.pictureBox_SpeedChange);

                mainForm.Controls.Add(this.pictureBox_LoadStatus);
                mainForm.Controls.Add(this.pictureBox_LoadChange);

                mainForm.Controls.Add(this.pictureBox_AudibleStatus);
                mainForm.Controls.Add(this.pictureBox_AudibleChange);

                mainForm.Controls.Add(this.pictureBox_NavSetup01);
                mainForm.Controls.Add(this.pictureBox_NavSetup02);
                mainForm.Controls.Add(this.pictureBox_NavSetup03);
                mainForm.Controls.Add(this.pictureBox_NavSetupExit);

                mainForm.Controls.Add(this.pictureBox_Back);
                mainForm.Controls.Add(this.pictureBox_Snap);

                mainForm.Controls.Add(this.label_Speed);
                mainForm.Controls.Add(this.label_SpeedUnits);

                // Added last, the background gets the highest index. In Windows Forms the control
                // at index 0 is at the top of the z-order, so the background sits behind all the
                // others.
                mainForm.Controls.Add(this.pictureBox_Background);

            //====================

            // INDICATORS...
            update_SpeedStatus();
            // The indicators are updated only after the Add calls because they fetch their icons
            // by index from mainForm.Controls; called earlier, the lookup would fail on the
            // emptied collection.
            update_LoadStatus();
            update_AudibleStatus();

            //====================
            //===INITIALIZE INST_BUTTONS
            //====================

                // Change Speed Button
                //---------
                if (this.pictureBox_SpeedChange.Image != null)
                    this.pictureBox_SpeedChange.Image.Dispose();
                // Change buttons start on Off because the cursor starts in the navigation column.
                this.pictureBox_SpeedChange.Image = SYS_Display.imageResource("PIC_BUTTON_Setup02_SpeedChange_OFF");


                // Change Load Button
                //---------
                if (this.pictureBox_LoadChange.Image != null)
                    this.pictureBox_LoadChange.Image.Dispose();
                this.pictureBox_LoadChange.Image = SYS_Display.imageResource("PIC_BUTTON_Setup02_LoadChange_OFF");


                // Change Audible Button
                //---------
                if (this.pictureBox_AudibleChange.Image != null)
                    this.pictureBox_AudibleChange.Image.Dispose();
                this.pictureBox_AudibleChange.Image = SYS_Display.imageResource("PIC_BUTTON_Setup02_AudibleChange_OFF");

                // Nav Menu Buttons
                //---------
                if (this.pictureBox_NavSetup01.Image != null)
                    this.pictureBox_NavSetup01.Image.Dispose();
                this.pictureBox_NavSetup01.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup01_OFF");

                if (this.pictureBox_NavSetup02.Image != null)
                    this.pictureBox_NavSetup02.Image.Dispose();
                // Only NavSetup02 is set to Up, matching the currentButton chosen below, so the
                // starting highlight and the cursor agree.
                this.pictureBox_NavSetup02.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup02_UP");

                if (this.pictureBox_NavSetup03.Image != null)
                    this.pictureBox_NavSetup03.Image.Dispose();
                this.pictureBox_NavSetup03.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup03_OFF");

                if (this.pictureBox_NavSetupExit.Image != null)
                    this.pictureBox_NavSetupExit.Image.Dispose();
                this.pictureBox_NavSetupExit.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavExit_OFF");

            //====================

            this.currentButton = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Button_NavSetup02"]];
            // oldButton equals currentButton here, so the first moveCursor call turns NavSetup02
            // Off as the cursor leaves it.
            this.oldButton = currentButton;

            // Runs on every draw, so each return to this screen sets
            // SYS_Data.CMS.requestedMode.Mode to noLoad again.
            SYS_Data.CMS.requestedMode.Mode = UNITS_Mode.noLoad;
            return;
        }


        /// <summary>
        /// Builds all fifteen controls once and gives each a Name that matches its controlMatrix
        /// key; nothing here touches the form, since draw() adds the controls. Status icons sit at
        /// x 56 and change buttons at x 204, in rows at y 94, 258 and 422. The navigation column is
        /// at x 352, every 100 pixels from y 40.
        /// </summary>
        public override void create()
        {
            // Setup Speed Status
            //-------
            this.pictureBox_SpeedStatus = new PictureBox();
            this.pictureBox_SpeedStatus.Name = "Icon_SpeedStatus";
            // update_SpeedStatus disposes and replaces this image on each draw, so the icon needs
            // an image from the start.
            this.pictureBox_SpeedStatus.Image = SYS_Display.imageResource("PIC_CONFIG_Indicator_SpeedFine");
            this.pictureBox_SpeedStatus.Size = new Size(150, 66);
            this.pictureBox_SpeedStatus.Location = new Point(56, 94);
            this.pictureBox_SpeedStatus.Text = "Stretch";
            this.pictureBox_SpeedStatus.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox_SpeedStatus.Visible = false;
            //-------


            // Setup Speed Change Button
            //-------
            this.pictureBox_SpeedChange = new PictureBox();
            this.pictureBox_SpeedChange.Name = "Button_SpeedChange";
            this.pictureBox_SpeedChange.Image = SYS_Display.imageResource("PIC_BUTTON_Setup02_SpeedChange_OFF");
            this.pictureBox_SpeedChange.Size = new Size(124, 66);
            this.pictureBox_SpeedChange.Location = new Point(204, 94);
            this.pictureBox_SpeedChange.Text = "Stretch";
            this.pictureBox_SpeedChange.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox_SpeedChange.Visible = true;
            // The change, navigation, Back and Snap buttons, nine in all, send MouseDown to the
            // same MouseClick handler on the events object; the status icons, labels and
            // background get no handler.
            this.pictureBox_SpeedChange.MouseDown += new MouseEventHandler(((EVENT_Config_Setup02)this.events).MouseClick);
            //-------



            // Setup Load Status
            //-------
            this.pictureBox_LoadStatus = new PictureBox();
            this.pictureBox_LoadStatus.Name = "Icon_LoadStatus";
            this.pictureBox_LoadStatus.Image = SYS_Display.imageResource("PIC_CONFIG_Indicator_LoadFine");
            this.pictureBox_LoadStatus.Size = new Size(150, 66);
            this.pictureBox_LoadStatus.Location = new Point(56, 258);
            this.pictureBox_LoadStatus.Text = "Stretch";
            this.pictureBox_LoadStatus.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox_LoadStatus.Visible = false;
            //-------

            
            // Setup Load Change Button
            //-------
            this.pictureBox_LoadChange = new PictureBox();
            this.pictureBox_LoadChange.Name = "Button_LoadChange";
            this.pictureBox_LoadChange.Image = SYS_Display.imageResource("PIC_BUTTON_Setup02_LoadChange_OFF");
            this.pictureBox_LoadChange.Size = new Size(124, 66);
            this.pictureBox_LoadChange.Location = new Point(204, 258);
            this.pictureBox_LoadChange.Text = "Stretch";
            this.pictureBox_LoadChange.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox_LoadChange.Visible = true;
            this.pictureBox_LoadChange.MouseDown += new MouseEventHandler(((EVENT_Config_Setup02)this.events).MouseClick);
            //-------



            // Setup Audible Status
            //-------
            this.pictureBox_AudibleStatus = new PictureBox();
            this.pictureBox_AudibleStatus.Name = "Icon_AudibleStatus";
            this.pictureBox_AudibleStatus.Image = SYS_Display.imageResource("PIC_CONFIG_Indicator_AudibleOn");
            this.pictureBox_AudibleStatus.Size = new Size(150, 66);
            this.pictureBox_AudibleStatus.Location = new Point(56, 422);
            this.pictureBox_AudibleStatus.Text = "Stretch";
            this.pictureBox_AudibleStatus.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox_AudibleStatus.Visible = false;
            //-------


            // Setup Audible Change Button
            //-------
            this.pictureBox_AudibleChange = new PictureBox();
            this.pictureBox_AudibleChange.Name = "Button_AudibleChange";
            this.pictureBox_AudibleChange.Image = SYS_Display.imageResource("PIC_BUTTON_Setup02_AudibleChange_OFF");
            this.pictureBox_AudibleChange.Size = new Size(124, 66);
            this.pictureBox_AudibleChange.Location = new Point(204, 422);
            this.pictureBox_AudibleChange.Text = "Stretch";
            this.pictureBox_AudibleChange.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox_AudibleChange.Visible = true;
            this.pictureBox_AudibleChange.MouseDown += new MouseEventHandler(((EVENT_Config_Setup02)this.events).MouseClick);
            //-------


            // Setup Nav Menu 1 Button
            //-------
            this.pictureBox_NavSetup01 = new PictureBox();
            this.pictureBox_NavSetup01.Name = "Button_NavSetup01";
            // Created Up, but draw() switches this button to Off; NavSetup02 is the reverse,
            // created Off and drawn Up.
            this.pictureBox_NavSetup01.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup01_UP");
            this.pictureBox_NavSetup01.Size = new Size(128, 62);
            this.pictureBox_NavSetup01.Location = new Point(352, 40);
            this.pictureBox_NavSetup01.Text = "Stretch";
            this.pictureBox_NavSetup01.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox_NavSetup01.Visible = true;
            this.pictureBox_NavSetup01.MouseDown += new MouseEventHandler(((EVENT_Config_Setup02)this.events).MouseClick);
            //-------


            // Setup Nav Menu 2 Button
            //-------
            this.pictureBox_NavSetup02 = new PictureBox();
            this.pictureBox_NavSetup02.Name = "Button_NavSetup02";
            this.pictureBox_NavSetup02.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup02_OFF");
            this.pictureBox_NavSetup02.Size = new Size(128, 62);
            this.pictureBox_NavSetup02.Location = new Point(352, 140);
            this.pictureBox_NavSetup02.Text = "Stretch";
            this.pictureBox_NavSetup02.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox_NavSetup02.Visible = true;
            this.pictureBox_NavSetup02.MouseDown += new MouseEventHandler(((EVENT_Config_Setup02)this.events).MouseClick);
            //-------


            // Setup Nav Menu 3 Button
            //-------
            this.pictureBox_NavSetup03 = new PictureBox();
            this.pictureBox_NavSetup03.Name = "Button_NavSetup03";
            this.pictureBox_NavSetup03.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup03_OFF");
            this.pictureBox_NavSetup03.Size = new Size(128, 62);
            this.pictureBox_NavSetup03.Location = new Point(352, 240);
            this.pictureBox_NavSetup03.Text = "Stretch";
            this.pictureBox_NavSetup03.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox_NavSetup03.Visible = true;
            this.pictureBox_NavSetup03.MouseDown += new MouseEventHandler(((EVENT_Config_Setup02)this.events).MouseClick);
            //-------

            // Setup Nav Menu Exit Button
            //-------
            this.pictureBox_NavSetupExit = new PictureBox();
            // The name is Button_NavExit, unlike the field name; every controlMatrix and
            // imageMatrix key for this button uses this name.
            this.pictureBox_NavSetupExit.Name = "Button_NavExit";
            this.pictureBox_NavSetupExit.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavExit_OFF");
            this.pictureBox_NavSetupExit.Size = new Size(128, 62);
            this.pictureBox_NavSetupExit.Location = new Point(352, 340);
            this.pictureBox_NavSetupExit.Text = "Stretch";
            this.pictureBox_NavSetupExit.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox_NavSetupExit.Visible = true;
            this.pictureBox_NavSetupExit.MouseDown += new MouseEventHandler(((EVENT_Config_Setup02)this.events).MouseClick);
            //-------



            // Setup BACK Button
            //-------
            this.pictureBox_Back = new PictureBox();
            this.pictureBox_Back.Name = "Button_Back";
            this.pictureBox_Back.Image = SYS_Display.imageResource("PIC_BUTTON_Back_UP_Comms");
            this.pictureBox_Back.Size = new Size(124, 114);
            this.pictureBox_Back.Location = new Point(0, 526);
            this.pictureBox_Back.Text = "Stretch";
            this.pictureBox_Back.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox_Back.Visible = true;
            this.pictureBox_Back.MouseDown += new MouseEventHandler(((EVENT_Config_Setup02)this.events).MouseClick);
            //-------


            // Setup SNAP Button
            //-------
            this.pictureBox_Snap = new PictureBox();
            this.pictureBox_Snap.Name = "Button_Snap";
            this.pictureBox_Snap.Image = SYS_Display.imageResource("PIC_BUTTON_Snap_UP");
            this.pictureBox_Snap.Size = new Size(152, 36);
            this.pictureBox_Snap.Location = new Point(328, 560);
            this.pictureBox_Snap.Text = "Stretch";
            this.pictureBox_Snap.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox_Snap.Visible = true;
            this.pictureBox_Snap.MouseDown += new MouseEventHandler(((EVENT_Config_Setup02)this.events).MouseClick);
            //-------


            // Setup Label_Speed
            //-------
            this.label_Speed = new Label();
            this.label_Speed.Name = "Label_Speed";
            // Text is read once here; redraw() keeps both labels current afterward.
            this.label_Speed.Text = SYS_Data.DState.PIT_ControllerSpeed.ToString();
            this.label_Speed.Size = new Size(120, 32);
            this.label_Speed.Location = new Point(146, 608);
            this.label_Speed.TextAlign = ContentAlignment.TopRight;
            this.label_Speed.Font = new Font("Courier New", 12.0f, FontStyle.Regular);
            this.label_Speed.BackColor = Color.Black;
            this.label_Speed.ForeColor = Color.White;
            //-------


            // Setup Label_SpeedUnits
            //-------
            this.label_SpeedUnits = new Label();
            this.label_SpeedUnits.Name = "Label_SpeedUnits";
            this.label_SpeedUnits.Text = "[" + SYS_Data.DState.PIT_ControllerSpeed.GetUnitString() + "]";
            this.label_SpeedUnits.Size = new Size(120, 38);
            this.label_SpeedUnits.Location = new Point(346, 596);
            this.label_SpeedUnits.TextAlign = ContentAlignment.TopCenter;
            this.label_SpeedUnits.Font = new Font("FFX Rounded Light", 13.0f, FontStyle.Regular);
            this.label_SpeedUnits.BackColor = Color.Black;
            this.label_SpeedUnits.ForeColor = Color.LightGray;
            //-------


            // Setup BACKGROUND
            //-------
            this.pictureBox_Background = new PictureBox();
            // This Name is the background's controlMatrix key at index 14; with no Visible setting
            // it keeps the default of visible.
            this.pictureBox_Background.Name = "PIC_Config_Setup02";
            this.pictureBox_Background.Image = SYS_Display.imageResource("PIC_BACKGND_Config_Setup02");
            this.pictureBox_Background.Size = new Size(480, 640);
            this.pictureBox_Background.Location = new Point(0, 0);
            this.pictureBox_Background.Text = "Stretch";
            this.pictureBox_Background.SizeMode = PictureBoxSizeMode.StretchImage;
            //-------

            this.createDictionaries();

            return;
        }

        /// <summary>
        /// Fills controlMatrix and imageMatrix once per instance. Each block runs only while its
        /// dictionary is null, which also keeps a second call from hitting the exception
        /// Dictionary.Add throws on a duplicate key. The navigation entries sit inside the
        /// controlMatrix null check despite their indentation.
        /// </summary>
        public void createDictionaries()
        {

            //=============
            //===CONTROL CREATION MATRIX
            //=============
            if (this.controlMatrix == null)
            {
                this.controlMatrix = new Dictionary<string, int>();

                this.controlMatrix.Clear();

                // These indices equal positions in mainForm.Controls after draw(); e.g.
                // Button_NavSetup02 at 7 is how draw() picks the starting currentButton.
                this.controlMatrix.Add("Icon_SpeedStatus", 0);
                this.controlMatrix.Add("Button_SpeedChange", 1);
                this.controlMatrix.Add("Icon_LoadStatus", 2);
                this.controlMatrix.Add("Button_LoadChange", 3);
                this.controlMatrix.Add("Icon_AudibleStatus", 4);
                this.controlMatrix.Add("Button_AudibleChange", 5);
                this.controlMatrix.Add("Button_NavSetup01", 6);
                this.controlMatrix.Add("Button_NavSetup02", 7);
                this.controlMatrix.Add("Button_NavSetup03", 8);
                this.controlMatrix.Add("Button_NavExit", 9);
                this.controlMatrix.Add("Button_Back", 10);
                this.controlMatrix.Add("Button_Snap", 11);
                this.controlMatrix.Add("Label_Speed", 12);
                this.controlMatrix.Add("Label_SpeedUnits", 13);

                this.controlMatrix.Add("PIC_Config_Setup02", 14);
            //=============


            //=============
            //===NAVAGATION CONTROLS
            //=============
            this.controlMatrix.Add("Button_SpeedChangeUp", 		5);	// object to button above
            // An entry named by a button plus Up, Right, Down or Left holds the index of the
            // control the cursor goes to in that direction. The change buttons at 1, 3 and 5 form
            // a wrapping column: from Speed, Down gives 3 (Load) and Up gives 5 (Audible). Right
            // goes to NavSetup01 at 6, and Left points back at 1, so the cursor stays put.
            this.controlMatrix.Add("Button_SpeedChangeRight", 		6);	// object to button to right
            this.controlMatrix.Add("Button_SpeedChangeDown", 	3);	// object to button below
            this.controlMatrix.Add("Button_SpeedChangeLeft", 	1);	// object to button to left

            this.controlMatrix.Add("Button_LoadChangeUp", 		1);	// object to button above
            this.controlMatrix.Add("Button_LoadChangeRight", 	6);	// object to button to right
            this.controlMatrix.Add("Button_LoadChangeDown", 	5);	// object to button below
            this.controlMatrix.Add("Button_LoadChangeLeft", 	3);	// object to button to left

            // From Audible, Down wraps back to 1 (Speed), closing the loop 1, 3, 5.
            this.controlMatrix.Add("Button_AudibleChangeUp", 	3);	// object to button above
            this.controlMatrix.Add("Button_AudibleChangeRight", 6);	// object to button to right
            this.controlMatrix.Add("Button_AudibleChangeDown", 	1);	// object to button below
            this.controlMatrix.Add("Button_AudibleChangeLeft", 	5);	// object to button to left

            // The navigation column 6, 7, 8, 9 also wraps: NavSetup01 Up gives 9 (NavExit), and
            // NavExit Down gives 6. Each navigation button's Right entry is its own index, and
            // every Left entry goes to 1, the speed change button.
            this.controlMatrix.Add("Button_NavSetup01Up", 		9);	// object to button above
            this.controlMatrix.Add("Button_NavSetup01Right", 	6);	// object to button to right
            this.controlMatrix.Add("Button_NavSetup01Down", 	7);	// object to button below
            this.controlMatrix.Add("Button_NavSetup01Left", 	1);	// object to button to left

            this.controlMatrix.Add("Button_NavSetup02Up", 		6);	// object to button above
            this.controlMatrix.Add("Button_NavSetup02Right", 	7);	// object to button to right
            this.controlMatrix.Add("Button_NavSetup02Down", 	8);	// object to button below
            this.controlMatrix.Add("Button_NavSetup02Left", 	1);	// object to button to left

            this.controlMatrix.Add("Button_NavSetup03Up", 		7);	// object to button above
            this.controlMatrix.Add("Button_NavSetup03Right", 	8);	// object to button to right
            this.controlMatrix.Add("Button_NavSetup03Down", 	9);	// object to button below
            this.controlMatrix.Add("Button_NavSetup03Left", 	1);	// object to button to left

            this.controlMatrix.Add("Button_NavExitUp", 		    8);	// object to button above
            this.controlMatrix.Add("Button_NavExitRight", 	    9);	// object to button to right
            this.controlMatrix.Add("Button_NavExitDown", 	    6);	// object to button below
            this.controlMatrix.Add("Button_NavExitLeft", 	    1);	// object to button to left
            }
            //=============

            
            //=============
            //===CONTROL GROUPINGS
            //=============
            if (this.imageMatrix == null)
            {
                // Keys are a button name plus Up, Off or Down, and values are image resource names
                // for SYS_Display.imageResource; moveCursor builds the Off and Up keys from a
                // control's Name. The same key text means an image here but a neighbour index in
                // controlMatrix. Back and Snap have no entries, so moveCursor cannot target them.
                this.imageMatrix = new Dictionary<string, string>();
                this.imageMatrix.Clear();

                this.imageMatrix.Add("Button_SpeedChangeUp", "PIC_BUTTON_Setup02_SpeedChange_UP");
                this.imageMatrix.Add("Button_SpeedChangeOff", "PIC_BUTTON_Setup02_SpeedChange_OFF");
                this.imageMatrix.Add("Button_SpeedChangeDown", "PIC_BUTTON_Setup02_SpeedChange_DOWN");

                this.imageMatrix.Add("Button_LoadChangeUp", "PIC_BUTTON_Setup02_LoadChange_UP");
                this.imageMatrix.Add("Button_LoadChangeOff", "PIC_BUTTON_Setup02_LoadChange_OFF");
                this.imageMatrix.Add("Button_LoadChangeDown", "PIC_BUTTON_Setup02_LoadChange_DOWN");

                this.imageMatrix.Add("Button_AudibleChangeUp", "PIC_BUTTON_Setup02_AudibleChange_UP");
                this.imageMatrix.Add("Button_AudibleChangeOff", "PIC_BUTTON_Setup02_AudibleChange_OFF");
                this.imageMatrix.Add("Button_AudibleChangeDown", "PIC_BUTTON_Setup02_AudibleChange_DOWN");

                this.imageMatrix.Add("Button_NavSetup01Up", "PIC_BUTTON_Config_NavSetup01_UP");
                this.imageMatrix.Add("Button_NavSetup01Off", "PIC_BUTTON_Config_NavSetup01_OFF");
                this.imageMatrix.Add("Button_NavSetup01Down", "PIC_BUTTON_Config_NavSetup01_DOWN");

                this.imageMatrix.Add("Button_NavSetup02Up", "PIC_BUTTON_Config_NavSetup02_UP");
                this.imageMatrix.Add("Button_NavSetup02Off", "PIC_BUTTON_Config_NavSetup02_OFF");
                this.imageMatrix.Add("Button_NavSetup02Down", "PIC_BUTTON_Config_NavSetup02_DOWN");

                this.imageMatrix.Add("Button_NavSetup03Up", "PIC_BUTTON_Config_NavSetup03_UP");
                this.imageMatrix.Add("Button_NavSetup03Off", "PIC_BUTTON_Config_NavSetup03_OFF");
                this.imageMatrix.Add("Button_NavSetup03Down", "PIC_BUTTON_Config_NavSetup03_DOWN");

                this.imageMatrix.Add("Button_NavExitUp", "PIC_BUTTON_Config_NavExit_UP");
                this.imageMatrix.Add("Button_NavExitOff", "PIC_BUTTON_Config_NavExit_OFF");
                this.imageMatrix.Add("Button_NavExitDown", "PIC_BUTTON_Config_NavExit_DOWN");
            }
            //=============

            return;
        }
    }
}
