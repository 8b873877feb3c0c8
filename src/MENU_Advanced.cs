/*
 * Builds and updates the advanced ramp screen, where the user picks ramp up, hold, ramp down or
 * no-load mode and sees the requested ramp rate and the controller speed. create makes every
 * control once and fills controlMatrix, which maps control names to their index in
 * mainForm.Controls. draw puts the controls on the form in the matching order, and redraw and
 * moveCursor then find controls by those indexes. moveCursor turns currentButton into a requested
 * mode in SYS_Data.CMS and swaps button images and enabled states to match, while redraw refreshes
 * the rate button and the three labels.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;


namespace CommandModule
{
    class MENU_Advanced : MENU_Base
    {

        /// <summary>
        /// Name of the selected mode button. moveCursor looks up its control by this name, so it
        /// must be a controlMatrix key.
        /// </summary>
        public string  currentButton;
        /// <summary>
        /// When true, the next draw selects Button_NoLoad and clears the flag.
        /// </summary>
        public bool enteredFromMain;

        //********************** controls **************************
        PictureBox pictureBox_Back;
        /// <summary>
        /// Controls are built once in create and reused on every draw; their Name values match the
        /// controlMatrix keys.
        /// </summary>
        PictureBox pictureBox_Advanced_RampUp;
        PictureBox pictureBox_Advanced_RampHold;
        PictureBox pictureBox_Advanced_RampDown;
        PictureBox pictureBox_Advanced_NoLoad;
        PictureBox pictureBox_Snap;
        PictureBox pictureBox_Advanced_Rate;
        Label label_RequestedRate;
        Label label_Speed;
        Label label_SpeedUnits;
        PictureBox pictureBox_Background;
        //********************** controls **************************


        public MENU_Advanced(SYS_Display DSP)
        {
            this.DSP = DSP;

            // The event object is created before create so the MouseDown handlers wired there have
            // an EVENT_Advanced to bind to.
            events = new EVENT_Advanced(DSP);

            create();
        }


        public override void redraw()
        {
            // Resets the back-button state, then sets the Snap image from SnapStateTimer and its
            // DOWN and UP image names through the base helper.
            setBackButton(false);

            setButtonState(ref SnapStateTimer, "Button_Snap",
                "PIC_BUTTON_Snap_DOWN",
                "PIC_BUTTON_Snap_UP");

            //
            // Ramp Rate Button
            //
            Control control = DSP.mainForm.Controls[controlMatrix["Button_Rate"]];

            // The rate button is usable only in Normal shootout mode (or the enum's default value)
            // and only while Hold or NoLoad is selected; every other case shows the OFF image and
            // disables it. For example, Normal mode with Button_RampUp selected gives OFF and
            // disabled.
            if ((SYS_Data.DState.PC_ShootoutMode == SYS_PCShootoutMode.Normal) ||
                (SYS_Data.DState.PC_ShootoutMode == default(SYS_PCShootoutMode)))
            {
                // The old image is disposed before each swap so its resources are released at once
                // rather than left for the garbage collector.
                if ( (currentButton == "Button_Hold") || (currentButton == "Button_NoLoad"))
                {
                    ((PictureBox)control).Image.Dispose();
                    ((PictureBox)control).Image = SYS_Display.imageResource("PIC_BUTTON_Advanced_Rate_UP");
                    control.Enabled = true;
                }
                else
                {
                    ((PictureBox)control).Image.Dispose();
                    ((PictureBox)control).Image = SYS_Display.imageResource("PIC_BUTTON_Advanced_Rate_OFF");
                    control.Enabled = false;
                }
            }
            else
            {
                ((PictureBox)control).Image.Dispose();
                ((PictureBox)control).Image = SYS_Display.imageResource("PIC_BUTTON_Advanced_Rate_OFF");
                control.Enabled = false;
            }


            //
            // label requested rate
            //
            control = DSP.mainForm.Controls[controlMatrix["Label_RequestedRate"]];

            // Label texts are refreshed from current data on each redraw; create only set their
            // first values.
            control.Text = SYS_Data.getCurrentRampRate().ToString();

            control = DSP.mainForm.Controls[controlMatrix["Label_Speed"]];
            control.Text = SYS_Data.DState.PIT_ControllerSpeed.ToString();

            control = DSP.mainForm.Controls[controlMatrix["Label_SpeedUnits"]];
            // The units text comes from the same speed value as the number above, so the two stay
            // consistent.
            control.Text = "["+SYS_Data.DState.PIT_ControllerSpeed.GetUnitString()+"]";
        }



        public override void moveCursor()
        {
            // The selected button shows its DOWN image and the other mode buttons show UP or OFF,
            // so the screen always reflects the mode written to SYS_Data.CMS.requestedMode.
            switch (currentButton)
            {
                case "Button_RampUp":

                    // Ramp up: RampUp shows DOWN, the other three mode buttons show UP and stay
                    // enabled, and Back is disabled.
                    SYS_Data.CMS.requestedMode.Mode = UNITS_Mode.rampUp;



                    //
                    // RampUp Button
                    //
                    PictureBox pictureBox = (PictureBox)DSP.mainForm.Controls[controlMatrix["Button_RampUp"]];

                    pictureBox.Image.Dispose();
                    pictureBox.Image = SYS_Display.imageResource("PIC_BUTTON_Advanced_RampUp_DOWN");
                    pictureBox.Enabled = true;

                    //
                    // RampHold Button
                    //
                    pictureBox = (PictureBox)DSP.mainForm.Controls[controlMatrix["Button_Hold"]];

                    pictureBox.Image.Dispose();
                    pictureBox.Image = SYS_Display.imageResource("PIC_BUTTON_Advanced_RampHold_UP");
                    pictureBox.Enabled = true;

                    //
                    // Ramp Down Button
                    //
                    pictureBox = (PictureBox)DSP.mainForm.Controls[controlMatrix["Button_RampDown"]];

                    pictureBox.Image.Dispose();
                    pictureBox.Image = SYS_Display.imageResource("PIC_BUTTON_Advanced_RampDown_UP");
                    pictureBox.Enabled = true;

                    //
                    // NoLoad Button
                    //
                    pictureBox = (PictureBox)DSP.mainForm.Controls[controlMatrix["Button_NoLoad"]];

                    pictureBox.Image.Dispose();
                    pictureBox.Image = SYS_Display.imageResource("PIC_BUTTON_Advanced_NoLoad_UP");
                    pictureBox.Enabled = true;

                    //
                    // Back Button
                    //
                    pictureBox = (PictureBox)DSP.mainForm.Controls[controlMatrix["Button_Back"]];

                    // Back is disabled in every mode except NoLoad.
                    pictureBox.Enabled = false;
                    break;

                case "Button_Hold":

                    // Hold follows the same pattern, with RampHold DOWN and the others UP.
                    SYS_Data.CMS.requestedMode.Mode = UNITS_Mode.rampHold;



                    //
                    // RampUp Button
                    //
                    pictureBox = (PictureBox)DSP.mainForm.Controls[controlMatrix["Button_RampUp"]];

                    pictureBox.Image.Dispose();
                    pictureBox.Image = SYS_Display.imageResource("PIC_BUTTON_Advanced_RampUp_UP");
                    pictureBox.Enabled = true;

                    //
                    // RampHold Button
                    //
                    pictureBox = (PictureBox)DSP.mainForm.Controls[controlMatrix["Button_Hold"]];

                    pictureBox.Image.Dispose();
                    pictureBox.Image = SYS_Display.imageResource("PIC_BUTTON_Advanced_RampHold_DOWN");
                    pictureBox.Enabled = true;

                    //
                    // Ramp Down Button
                    //
                    pictureBox = (PictureBox)DSP.mainForm.Controls[controlMatrix["Button_RampDown"]];

                    pictureBox.Image.Dispose();
                    pictureBox.Image = SYS_Display.imageResource("PIC_BUTTON_Advanced_RampDown_UP");
                    pictureBox.Enabled = true;

                    //
                    // NoLoad Button
                    //
                    pictureBox = (PictureBox)DSP.mainForm.Controls[controlMatrix["Button_NoLoad"]];

                    pictureBox.Image.Dispose();
                    pictureBox.Image = SYS_Display.imageResource("PIC_BUTTON_Advanced_NoLoad_UP");
                    pictureBox.Enabled = true;


                    //
                    // Back Button
                    //
                    pictureBox = (PictureBox)DSP.mainForm.Controls[controlMatrix["Button_Back"]];

                    pictureBox.Enabled = false;
                    break;

                case "Button_RampDown":

                    // Ramp down: RampDown shows DOWN, the rest show UP, and Back stays disabled.
                    SYS_Data.CMS.requestedMode.Mode = UNITS_Mode.rampDown;

                    //
                    // RampUp Button
                    //
                    pictureBox = (PictureBox)DSP.mainForm.Controls[controlMatrix["Button_RampUp"]];

                    pictureBox.Image.Dispose();
                    pictureBox.Image = SYS_Display.imageResource("PIC_BUTTON_Advanced_RampUp_UP");
                    pictureBox.Enabled = true;

                    //
                    // RampHold Button
                    //
                    pictureBox = (PictureBox)DSP.mainForm.Controls[controlMatrix["Button_Hold"]];

                    pictureBox.Image.Dispose();
                    pictureBox.Image = SYS_Display.imageResource("PIC_BUTTON_Advanced_RampHold_UP");
                    pictureBox.Enabled = true;

                    //
                    // Ramp Down Button
                    //
                    pictureBox = (PictureBox)DSP.mainForm.Controls[controlMatrix["Button_RampDown"]];

                    pictureBox.Image.Dispose();
                    pictureBox.Image = SYS_Display.imageResource("PIC_BUTTON_Advanced_RampDown_DOWN");
                    pictureBox.Enabled = true;

                    //
                    // NoLoad Button
                    //
                    pictureBox = (PictureBox)DSP.mainForm.Controls[controlMatrix["Button_NoLoad"]];

                    pictureBox.Image.Dispose();
                    pictureBox.Image = SYS_Display.imageResource("PIC_BUTTON_Advanced_NoLoad_UP");
                    pictureBox.Enabled = true;

                    //
                    // Back Button
                    //
                    pictureBox = (PictureBox)DSP.mainForm.Controls[controlMatrix["Button_Back"]];

                    pictureBox.Enabled = false;
                    break;

                case "Button_NoLoad":

                    // NoLoad is the only mode that disables mode buttons. RampUp and RampDown
                    // switch to OFF and are disabled, Hold stays UP and enabled, and Back becomes
                    // enabled.
                    SYS_Data.CMS.requestedMode.Mode = UNITS_Mode.noLoad;



                    //
                    // RampUp Button
                    //
                    pictureBox = (PictureBox)DSP.mainForm.Controls[controlMatrix["Button_RampUp"]];

                    pictureBox.Image.Dispose();
                    pictureBox.Image = SYS_Display.imageResource("PIC_BUTTON_Advanced_RampUp_OFF");
                    pictureBox.Enabled = false;

                    //
                    // RampHold Button
                    //
                    pictureBox = (PictureBox)DSP.mainForm.Controls[controlMatrix["Button_Hold"]];

                    pictureBox.Image.Dispose();
                    pictureBox.Image = SYS_Display.imageResource("PIC_BUTTON_Advanced_RampHold_UP");
                    pictureBox.Enabled = true;

                    //
                    // Ramp Down Button
                    //
                    pictureBox = (PictureBox)DSP.mainForm.Controls[controlMatrix["Button_RampDown"]];

                    pictureBox.Image.Dispose();
                    pictureBox.Image = SYS_Display.imageResource("PIC_BUTTON_Advanced_RampDown_OFF");
                    pictureBox.Enabled = false;

                    //
                    // NoLoad Button
                    //
                    pictureBox = (PictureBox)DSP.mainForm.Controls[controlMatrix["Button_NoLoad"]];

                    pictureBox.Image.Dispose();
                    pictureBox.Image = SYS_Display.imageResource("PIC_BUTTON_Advanced_NoLoad_DOWN");
                    pictureBox.Enabled = true;

                    //
                    // Back Button
                    //
                    pictureBox = (PictureBox)DSP.mainForm.Controls[controlMatrix["Button_Back"]];

                    pictureBox.Enabled = true;
                    break;

                // Any other name changes neither mode nor images, but the focus lookup below still
                // needs it to be a controlMatrix key.
                default:
                    break;
            }

            // Focus is found by index, so it lands on the right control only while the add order
            // in draw matches controlMatrix.
            DSP.mainForm.Controls[controlMatrix[currentButton]].Focus();
        }


        public override void draw()
        {
            MainForm mainForm = DSP.mainForm;

            // Clearing removes the previous menu's controls; this menu's controls live in fields
            // and are re-added, not rebuilt.
            mainForm.Controls.Clear();

            //make sure that the snap icons are turned off
            if (pictureBox_Snap != null)
            {
                // The Snap button is reset to its UP image, so it starts unpressed each time the
                // menu is drawn.
                if (pictureBox_Snap.Image != null)
                {
                    pictureBox_Snap.Image.Dispose();
                    pictureBox_Snap.Image = SYS_Display.imageResource("PIC_BUTTON_Snap_UP");
                }
            }

            // Add order sets each control's index in mainForm.Controls and must stay aligned with
            // controlMatrix: Back 0, RampUp 1, Hold 2, RampDown 3, NoLoad 4, Snap 5, Rate 6, the
            // three labels 7 to 9, background 10. Inserting or moving a line here breaks every
            // index lookup in redraw and moveCursor.
            mainForm.Controls.Add(pictureBox_Back);
            mainForm.Controls.Add(pictureBox_Advanced_RampUp);
            mainForm.Controls.Add(pictureBox_Advanced_RampHold);
            mainForm.Controls.Add(pictureBox_Advanced_RampDown);
            mainForm.Controls.Add(pictureBox_Advanced_NoLoad);
            mainForm.Controls.Add(pictureBox_Snap);
            mainForm.Controls.Add(pictureBox_Advanced_Rate);
            mainForm.Controls.Add(label_RequestedRate);
            mainForm.Controls.Add(label_Speed);
            mainForm.Controls.Add(label_SpeedUnits);
            // Added last, so it sits at the back of the z-order behind all other controls.
            mainForm.Controls.Add(pictureBox_Background);


            // Entering from the main menu always starts with NoLoad selected. The flag is cleared
            // so later draws keep the user's choice.
            if (enteredFromMain)
            {
                enteredFromMain = false;
                currentButton = "Button_NoLoad";
            }
        }


        public override void create()
        {
            //*************************** controls **************************************
            pictureBox_Back = new PictureBox();
            // Each button gets a Name matching a controlMatrix key, a stretched resource image, a
            // fixed place on the 480 by 640 layout and a MouseDown handler on the shared
            // EVENT_Advanced.
            pictureBox_Back.Name = "Button_Back";
            pictureBox_Back.Image = SYS_Display.imageResource("PIC_BUTTON_Back_UP_Comms");
            pictureBox_Back.Size = new Size(124, 114);
            pictureBox_Back.Location = new Point(0, 526);
            pictureBox_Back.Text = "Stretch";
            pictureBox_Back.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_Back.Visible = true;
            // The handler is wired to MouseDown, so it runs as soon as the press starts rather
            // than on release.
            pictureBox_Back.MouseDown += new MouseEventHandler(((EVENT_Advanced)events).MouseClick);

            pictureBox_Advanced_RampUp = new PictureBox();
            pictureBox_Advanced_RampUp.Name = "Button_RampUp";
            // Initial images match the NoLoad state that moveCursor sets: RampUp and RampDown OFF,
            // Hold and NoLoad UP.
            pictureBox_Advanced_RampUp.Image = SYS_Display.imageResource("PIC_BUTTON_Advanced_RampUp_OFF");
            pictureBox_Advanced_RampUp.Size = new Size(198,98);
            pictureBox_Advanced_RampUp.Location = new Point(74, 136);
            pictureBox_Advanced_RampUp.Text = "Stretch";
            pictureBox_Advanced_RampUp.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_Advanced_RampUp.Visible = true;
            pictureBox_Advanced_RampUp.MouseDown += new MouseEventHandler(((EVENT_Advanced)events).MouseClick);

            pictureBox_Advanced_RampHold = new PictureBox();
            pictureBox_Advanced_RampHold.Name = "Button_Hold";
            pictureBox_Advanced_RampHold.Image = SYS_Display.imageResource("PIC_BUTTON_Advanced_RampHold_UP");
            pictureBox_Advanced_RampHold.Size = new Size(198, 80);
            pictureBox_Advanced_RampHold.Location = new Point(74, 272);
            pictureBox_Advanced_RampHold.Text = "Stretch";
            pictureBox_Advanced_RampHold.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_Advanced_RampHold.Visible = true;
            pictureBox_Advanced_RampHold.MouseDown += new MouseEventHandler(((EVENT_Advanced)events).MouseClick);

            pictureBox_Advanced_RampDown = new PictureBox();
            pictureBox_Advanced_RampDown.Name = "Button_RampDown";
            pictureBox_Advanced_RampDown.Image = SYS_Display.imageResource("PIC_BUTTON_Advanced_RampDown_OFF");
            pictureBox_Advanced_RampDown.Size = new Size(198, 98);
            pictureBox_Advanced_RampDown.Location = new Point(74, 390);
            pictureBox_Advanced_RampDown.Text = "Stretch";
            pictureBox_Advanced_RampDown.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_Advanced_RampDown.Visible = true;
            pictureBox_Advanced_RampDown.MouseDown += new MouseEventHandler(((EVENT_Advanced)events).MouseClick);

            pictureBox_Advanced_NoLoad = new PictureBox();
            pictureBox_Advanced_NoLoad.Name = "Button_NoLoad";
            pictureBox_Advanced_NoLoad.Image = SYS_Display.imageResource("PIC_BUTTON_Advanced_NoLoad_UP");
            pictureBox_Advanced_NoLoad.Size = new Size(164, 80);
            pictureBox_Advanced_NoLoad.Location = new Point(316, 272);
            pictureBox_Advanced_NoLoad.Text = "Stretch";
            pictureBox_Advanced_NoLoad.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_Advanced_NoLoad.Visible = true;
            pictureBox_Advanced_NoLoad.MouseDown += new MouseEventHandler(((EVENT_Advanced)events).MouseClick);

            pictureBox_Snap = new PictureBox();
            pictureBox_Snap.Name = "Button_Snap";
            pictureBox_Snap.Image = SYS_Display.imageResource("PIC_BUTTON_Snap_UP");
            pictureBox_Snap.Size = new Size(152, 36);
            pictureBox_Snap.Location = new Point(328, 560);
            pictureBox_Snap.Text = "Stretch";
            pictureBox_Snap.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_Snap.Visible = true;
            pictureBox_Snap.MouseDown += new MouseEventHandler(((EVENT_Advanced)events).MouseClick);

            pictureBox_Advanced_Rate = new PictureBox();
            pictureBox_Advanced_Rate.Name = "Button_Rate";
            // Rate starts with its UP image; redraw later sets its real image and enabled state.
            pictureBox_Advanced_Rate.Image = SYS_Display.imageResource("PIC_BUTTON_Advanced_Rate_UP");
            pictureBox_Advanced_Rate.Size = new Size(164, 74);
            pictureBox_Advanced_Rate.Location = new Point(316, 86);
            pictureBox_Advanced_Rate.Text = "Stretch";
            pictureBox_Advanced_Rate.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_Advanced_Rate.Visible = true;
            pictureBox_Advanced_Rate.MouseDown += new MouseEventHandler(((EVENT_Advanced)events).MouseClick);

            label_RequestedRate = new Label();
            label_RequestedRate.Name = "Label_RequestedRate";
            // Label texts are taken at creation and overwritten with current values by every
            // redraw.
            label_RequestedRate.Text = SYS_Data.getCurrentRampRate().ToString();
            label_RequestedRate.Size = new Size(130, 46);
            label_RequestedRate.Location = new Point(344, 178);
            label_RequestedRate.TextAlign = System.Drawing.ContentAlignment.TopRight;
            label_RequestedRate.Font = new Font("Courier New", 16, FontStyle.Regular);
            label_RequestedRate.BackColor = Color.White;
            label_RequestedRate.ForeColor = Color.Black;

            label_Speed = new Label();
            label_Speed.Name = "Label_Speed";
            label_Speed.Text = SYS_Data.DState.PIT_ControllerSpeed.ToString();
            label_Speed.Size = new Size(120, 32);
            label_Speed.Location = new Point(146, 608);
            label_Speed.TextAlign = System.Drawing.ContentAlignment.TopRight;
            label_Speed.Font = new Font("Courier New", 12, FontStyle.Regular);
            label_Speed.BackColor = Color.Black;
            label_Speed.ForeColor = Color.White;

            label_SpeedUnits = new Label();
            label_SpeedUnits.Name = "Label_SpeedUnits";
            label_SpeedUnits.Text = "[" + SYS_Data.DState.PIT_ControllerSpeed.GetUnitString() + "]";
            label_SpeedUnits.Size = new Size(120, 38);
            label_SpeedUnits.Location = new Point(346, 596);
            label_SpeedUnits.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            label_SpeedUnits.Font = new Font("FFX Rounded Light", 13, FontStyle.Regular);
            label_SpeedUnits.BackColor = Color.Black;
            label_SpeedUnits.ForeColor = Color.LightGray;

            pictureBox_Background = new PictureBox();
            pictureBox_Background.Name = "PIC_Avanced";
            pictureBox_Background.Image = SYS_Display.imageResource("PIC_BACKGND_Advanced");
            pictureBox_Background.Size = new Size(480, 640);
            pictureBox_Background.Location = new Point(0, 0);
            pictureBox_Background.Text = "Stretch";
            // The background gets no MouseDown handler, so presses on empty areas raise nothing
            // here.
            pictureBox_Background.SizeMode = PictureBoxSizeMode.StretchImage;
            //*************************** controls **************************************

            //*************************** Dictionaries **************************************
            createDictionaries();
            //*************************** Dictionaries **************************************

        }//public override void create()


        public void createDictionaries()
        {
            //*********** control matrix ************
            if (controlMatrix == null)
            {
                // Built only while the field is null, so a repeated create never calls Add with an
                // existing key, which Dictionary would reject with an exception.
                controlMatrix = new Dictionary<string, int>();
                controlMatrix.Clear();
                // Single-name keys give each control's index in mainForm.Controls, as fixed by the
                // add order in draw.
                controlMatrix.Add("Button_Back", 0);
                controlMatrix.Add("Button_RampUp", 1);
                controlMatrix.Add("Button_Hold", 2);
                controlMatrix.Add("Button_RampDown", 3);
                controlMatrix.Add("Button_NoLoad", 4);
                controlMatrix.Add("Button_Snap", 5);
                controlMatrix.Add("Button_Rate", 6);
                controlMatrix.Add("Label_RequestedRate", 7);
                controlMatrix.Add("Label_Speed", 8);
                controlMatrix.Add("Label_SpeedUnits", 9);
                controlMatrix.Add("PIC_Advanced", 10);
                // Further keys join two button names and map each pair to a control index; for
                // example, Button_HoldButton_Rate gives 6, the Rate button.
                controlMatrix.Add("Button_RampUpButton_RampUp", 1);
                controlMatrix.Add("Button_RampUpButton_Hold", 2);
                controlMatrix.Add("Button_RampUpButton_RampDown", 3);
                controlMatrix.Add("Button_RampUpButton_NoLoad", 4);
                controlMatrix.Add("Button_RampUpButton_Rate", 1);
                controlMatrix.Add("Button_RampUpButton_Back", 1);
                controlMatrix.Add("Button_HoldButton_RampUp", 1);
                controlMatrix.Add("Button_HoldButton_Hold", 2);
                controlMatrix.Add("Button_HoldButton_RampDown", 3);
                controlMatrix.Add("Button_HoldButton_NoLoad", 4);
                controlMatrix.Add("Button_HoldButton_Rate", 6);
                controlMatrix.Add("Button_HoldButton_Back", 0);
                controlMatrix.Add("Button_RampDownButton_RampUp", 1);
                controlMatrix.Add("Button_RampDownButton_Hold", 2);
                controlMatrix.Add("Button_RampDownButton_RampDown", 3);
                controlMatrix.Add("Button_RampDownButton_NoLoad", 4);
                controlMatrix.Add("Button_RampDownButton_Rate", 3);
                controlMatrix.Add("Button_RampDownButton_Back", 3);
                // In the NoLoad rows, the RampUp and RampDown pairs give 4, NoLoad's own index,
                // rather than the indexes of those buttons.
                controlMatrix.Add("Button_NoLoadButton_RampUp", 4);
                controlMatrix.Add("Button_NoLoadButton_Hold", 2);
                controlMatrix.Add("Button_NoLoadButton_RampDown", 4);
                controlMatrix.Add("Button_NoLoadButton_NoLoad", 4);
                controlMatrix.Add("Button_NoLoadButton_Rate", 6);
                controlMatrix.Add("Button_NoLoadButton_Back", 0);
            }
            //*********** control matrix ************




            //*********** image matrix ************
            if (imageMatrix == null)
            {
                // imageMatrix is created empty, and no entries are added here.
                imageMatrix = new Dictionary<string, string>();
                imageMatrix.Clear();
            }
            //*********** image matrix ************
        } //public void createDictionaries()


    } //class MENU_Advanced : MENU_Base
} //namespace CommandModule
