/*
 * Builds and shows the third configuration setup page on the main form. The page has an
 * information label, four navigation buttons, back and snap buttons, a speed readout and a
 * full-screen background image. create() builds the controls once, and draw() places them on the
 * form in a fixed order. The indices in controlMatrix match that order, which lets redraw and the
 * cursor logic find controls by name. redraw fills the label with the date, the version, the local
 * comms address and the stored remote address. moveCursor swaps button images using keys made from
 * the button name plus a state suffix.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

namespace CommandModule
{
    class MENU_Config_Setup03 : MENU_Base
    {
        /// <summary>
        /// Both fields start unset; draw() points them at the third navigation button before
        /// moveCursor can use them.
        /// </summary>
        public PictureBox oldButton;
        public PictureBox currentButton;

        Label label_TextSetup03;
        PictureBox pictureBox_NavSetup01;
        PictureBox pictureBox_NavSetup02;
        PictureBox pictureBox_NavSetup03;
        PictureBox pictureBox_NavSetupExit;
        PictureBox pictureBox_Back;
        PictureBox pictureBox_Snap;
        Label label_Speed;
        Label label_SpeedUnits;
        PictureBox pictureBox_Background;

        /// <summary>
        /// events must be assigned before create(), because create() wires every button's MouseDown
        /// to a method on events.
        /// </summary>
        public MENU_Config_Setup03(SYS_Display DSP)
        {
            this.DSP = DSP;
            events = new EVENT_Config_Setup03(DSP);
            create();
        }

        public override void redraw()
        {
            string page1_Text;

            page1_Text = CommandModule.Properties.Resources.CONFIG_TITLE_MyDate + "\n" + DateTime.Today.ToShortDateString();
            page1_Text = page1_Text + "\n\n" + CommandModule.Properties.Resources.CONFIG_TITLE_ProgramVersion + "\n" + SYS_Version.ReleaseVersionString;

            // The local address line is shown only while a comms channel exists.
            if (COM_Comms.instance().CommsChannel != null)
            {
                page1_Text = page1_Text + "\n\n" + CommandModule.Properties.Resources.CONFIG_TITLE_ClientBluetoothAddress + "\n" + COM_Comms.instance().CommsChannel.getAddress();
            }

            // A 12-character stored address is split into pairs joined by colons, for example
            // "0123456789AB" becomes "01:23:45:67:89:AB". Any other length shows the placeholder
            // text instead.
            if (SYS_Config.EDM_BluetoothAddress.Length == 12)
            {
                page1_Text = page1_Text + "\n\n" + CommandModule.Properties.Resources.CONFIG_TITLE_EDMBluetoothAddress + "\n" +
                                            SYS_Config.EDM_BluetoothAddress.Substring(0, 2) + ":" +
                                            SYS_Config.EDM_BluetoothAddress.Substring(2, 2) + ":" +
                                            SYS_Config.EDM_BluetoothAddress.Substring(4, 2) + ":" +
                                            SYS_Config.EDM_BluetoothAddress.Substring(6, 2) + ":" +
                                            SYS_Config.EDM_BluetoothAddress.Substring(8, 2) + ":" +
                                            SYS_Config.EDM_BluetoothAddress.Substring(10, 2);
            }
            else
            {
                page1_Text = page1_Text + "\n\n" + CommandModule.Properties.Resources.CONFIG_TITLE_EDMBluetoothAddress + "\nxx:xx:xx:xx:xx:xx";
            }

            // Controls are looked up by position on the form, so this relies on draw() having
            // added them in controlMatrix order.
            DSP.mainForm.Controls[controlMatrix["Label_TextSetup03"]].Text = page1_Text;

            setBackButton(false);
            setButtonState(ref SnapStateTimer, "Button_Snap", "PIC_BUTTON_Snap_DOWN", "PIC_BUTTON_Snap_UP");

            DSP.mainForm.Controls[controlMatrix["Label_Speed"]].Text = SYS_Data.DState.PIT_ControllerSpeed.ToString();
            DSP.mainForm.Controls[controlMatrix["Label_SpeedUnits"]].Text = "[" + SYS_Data.DState.PIT_ControllerSpeed.GetUnitString() + "]";
        }

        /// <summary>
        /// Dims the previous button with its "Off" image, lights the current one with its "Up"
        /// image, then records the current button as the previous one for the next move. Old images
        /// are disposed first so their resources are released.
        /// </summary>
        public override void moveCursor()
        {
            if (oldButton.Image != null) oldButton.Image.Dispose();
            oldButton.Image = SYS_Display.imageResource(DSP.currentMenu.imageMatrix[oldButton.Name + "Off"]);

            if (currentButton.Image != null) currentButton.Image.Dispose();
            currentButton.Image = SYS_Display.imageResource(DSP.currentMenu.imageMatrix[currentButton.Name + "Up"]);

            currentButton.Focus();
            oldButton = currentButton;
        }

        public override void draw()
        {
            MainForm mainForm = DSP.mainForm;

            // The form is cleared on every draw, so each page adds its own controls again.
            mainForm.Controls.Clear();

            // Resets the snap button to its released image in case it was left pressed when the
            // page was last shown.
            if ((pictureBox_Snap != null) && (pictureBox_Snap.Image != null))
            {
                pictureBox_Snap.Image.Dispose();
                pictureBox_Snap.Image = SYS_Display.imageResource("PIC_BUTTON_Snap_UP");
            }

            // This order fixes each control's form index: label 0, the four navigation buttons 1
            // to 4, back 5, snap 6, speed 7, units 8, background 9. controlMatrix assumes these
            // indices.
            mainForm.Controls.Add(label_TextSetup03);
            mainForm.Controls.Add(pictureBox_NavSetup01);
            mainForm.Controls.Add(pictureBox_NavSetup02);
            mainForm.Controls.Add(pictureBox_NavSetup03);
            mainForm.Controls.Add(pictureBox_NavSetupExit);
            mainForm.Controls.Add(pictureBox_Back);
            mainForm.Controls.Add(pictureBox_Snap);
            mainForm.Controls.Add(label_Speed);
            mainForm.Controls.Add(label_SpeedUnits);

            // Added last, so in WinForms order it sits behind every other control.
            mainForm.Controls.Add(pictureBox_Background);

            if (pictureBox_NavSetup01.Image != null) pictureBox_NavSetup01.Image.Dispose();
            if (pictureBox_NavSetup02.Image != null) pictureBox_NavSetup02.Image.Dispose();
            if (pictureBox_NavSetup03.Image != null) pictureBox_NavSetup03.Image.Dispose();
            if (pictureBox_NavSetupExit.Image != null) pictureBox_NavSetupExit.Image.Dispose();

            pictureBox_NavSetup01.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup01_OFF");
            pictureBox_NavSetup02.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup02_OFF");
            // The third navigation button is shown lit to mark this page as the current one.
            pictureBox_NavSetup03.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup03_UP");
            pictureBox_NavSetupExit.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavExit_OFF");

            // The cursor starts on this page's own navigation button.
            currentButton = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Button_NavSetup03"]];
            oldButton = currentButton;

            SYS_Data.CMS.requestedMode.Mode = UNITS_Mode.noLoad;
        }

        /// <summary>
        /// The speed labels get their current text here and are refreshed by redraw(). Every button
        /// shares the one MouseClick handler on events.
        /// </summary>
        public override void create()
        {
            label_TextSetup03 = new Label();
            label_TextSetup03.Name = "Label_TextSetup03";
            label_TextSetup03.Text = "";
            label_TextSetup03.Size = new Size(240, 410);
            label_TextSetup03.Location = new Point(90, 60);
            label_TextSetup03.TextAlign = ContentAlignment.TopLeft;
            label_TextSetup03.Font = new Font("FFX Rounded Light", 9f, FontStyle.Regular);
            label_TextSetup03.BackColor = Color.FromArgb(176, 176, 176); ;
            label_TextSetup03.ForeColor = Color.Black;

            pictureBox_NavSetup01 = new PictureBox();
            pictureBox_NavSetup01.Name = "Button_NavSetup01";
            pictureBox_NavSetup01.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup01_OFF");
            pictureBox_NavSetup01.Size = new Size(128, 62);
            pictureBox_NavSetup01.Location = new Point(352, 40);
            pictureBox_NavSetup01.Text = "Stretch";
            pictureBox_NavSetup01.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_NavSetup01.Visible = true;
            pictureBox_NavSetup01.MouseDown += new MouseEventHandler(((EVENT_Config_Setup03)this.events).MouseClick);

            pictureBox_NavSetup02 = new PictureBox();
            pictureBox_NavSetup02.Name = "Button_NavSetup02";
            pictureBox_NavSetup02.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup02_OFF");
            pictureBox_NavSetup02.Size = new Size(128, 62);
            pictureBox_NavSetup02.Location = new Point(352, 140);
            pictureBox_NavSetup02.Text = "Stretch";
            pictureBox_NavSetup02.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_NavSetup02.Visible = true;
            pictureBox_NavSetup02.MouseDown += new MouseEventHandler(((EVENT_Config_Setup03)this.events).MouseClick);

            pictureBox_NavSetup03 = new PictureBox();
            pictureBox_NavSetup03.Name = "Button_NavSetup03";
            pictureBox_NavSetup03.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup03_OFF");
            pictureBox_NavSetup03.Size = new Size(128, 62);
            pictureBox_NavSetup03.Location = new Point(352, 240);
            pictureBox_NavSetup03.Text = "Stretch";
            pictureBox_NavSetup03.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_NavSetup03.Visible = true;
            pictureBox_NavSetup03.MouseDown += new MouseEventHandler(((EVENT_Config_Setup03)this.events).MouseClick);

            pictureBox_NavSetupExit = new PictureBox();
            pictureBox_NavSetupExit.Name = "Button_NavExit";
            pictureBox_NavSetupExit.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavExit_OFF");
            pictureBox_NavSetupExit.Size = new Size(128, 62);
            pictureBox_NavSetupExit.Location = new Point(352, 340);
            pictureBox_NavSetupExit.Text = "Stretch";
            pictureBox_NavSetupExit.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_NavSetupExit.Visible = true;
            pictureBox_NavSetupExit.MouseDown += new MouseEventHandler(((EVENT_Config_Setup03)this.events).MouseClick);

            pictureBox_Back = new PictureBox();
            pictureBox_Back.Name = "Button_Back";
            pictureBox_Back.Image = SYS_Display.imageResource("PIC_BUTTON_Back_UP_Comms");
            pictureBox_Back.Size = new Size(124, 114);
            pictureBox_Back.Location = new Point(0, 526);
            pictureBox_Back.Text = "Stretch";
            pictureBox_Back.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_Back.Visible = true;
            pictureBox_Back.MouseDown += new MouseEventHandler(((EVENT_Config_Setup03)this.events).MouseClick);

            pictureBox_Snap = new PictureBox();
            pictureBox_Snap.Name = "Button_Snap";
            pictureBox_Snap.Image = SYS_Display.imageResource("PIC_BUTTON_Snap_UP");
            pictureBox_Snap.Size = new Size(152, 36);
            pictureBox_Snap.Location = new Point(328, 560);
            pictureBox_Snap.Text = "Stretch";
            pictureBox_Snap.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_Snap.Visible = true;
            pictureBox_Snap.MouseDown += new MouseEventHandler(((EVENT_Config_Setup03)this.events).MouseClick);

            label_Speed = new Label();
            label_Speed.Name = "Label_Speed";
            label_Speed.Text = SYS_Data.DState.PIT_ControllerSpeed.ToString();
            label_Speed.Size = new Size(120, 32);
            label_Speed.Location = new Point(146, 608);
            label_Speed.TextAlign = ContentAlignment.TopRight;
            label_Speed.Font = new Font("Courier New", 12f, FontStyle.Regular);
            label_Speed.BackColor = Color.Black;
            label_Speed.ForeColor = Color.White;

            label_SpeedUnits = new Label();
            label_SpeedUnits.Name = "Label_SpeedUnits";
            label_SpeedUnits.Text = "[" + SYS_Data.DState.PIT_ControllerSpeed.GetUnitString() + "]";
            label_SpeedUnits.Size = new Size(120, 38);
            label_SpeedUnits.Location = new Point(346, 596);
            label_SpeedUnits.TextAlign = ContentAlignment.TopCenter;
            label_SpeedUnits.Font = new Font("FFX Rounded Light", 13f, FontStyle.Regular);
            label_SpeedUnits.BackColor = Color.Black;
            label_SpeedUnits.ForeColor = Color.LightGray;

            pictureBox_Background = new PictureBox();
            pictureBox_Background.Name = "PIC_Config_Setup03";
            pictureBox_Background.Image = SYS_Display.imageResource("PIC_BACKGND_Config_Setup03");
            pictureBox_Background.Size = new Size(480, 640);
            pictureBox_Background.Text = "Stretch";
            pictureBox_Background.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_Background.Location = new Point(0, 0);

            createDictionaries();
        }

        /// <summary>
        /// Each dictionary is built only when it is null, so repeated calls keep the existing
        /// tables.
        /// </summary>
        public void createDictionaries()
        {
            if (this.controlMatrix == null)
            {
                this.controlMatrix = new Dictionary<string, int>();
                this.controlMatrix.Clear();

                this.controlMatrix.Add("Label_TextSetup03", 0);
                this.controlMatrix.Add("Button_NavSetup01", 1);
                this.controlMatrix.Add("Button_NavSetup02", 2);
                this.controlMatrix.Add("Button_NavSetup03", 3);
                this.controlMatrix.Add("Button_NavExit", 4);
                this.controlMatrix.Add("Button_Back", 5);
                this.controlMatrix.Add("Button_Snap", 6);
                this.controlMatrix.Add("Label_Speed", 7);
                this.controlMatrix.Add("Label_SpeedUnits", 8);
                this.controlMatrix.Add("PIC_Config_Setup03", 9);

                {
                    // Keys made from a button name plus a direction give the form index of the
                    // button to move to. For example, Button_NavSetup03Down gives 4, the exit
                    // button, and Button_NavExitDown wraps around to 1. Right and Left map each
                    // button to itself.
                    this.controlMatrix.Add("Button_NavSetup01Up", 4);
                    this.controlMatrix.Add("Button_NavSetup01Right", 1);
                    this.controlMatrix.Add("Button_NavSetup01Down", 2);
                    this.controlMatrix.Add("Button_NavSetup01Left", 1);

                    this.controlMatrix.Add("Button_NavSetup02Up", 1);
                    this.controlMatrix.Add("Button_NavSetup02Right", 2);
                    this.controlMatrix.Add("Button_NavSetup02Down", 3);
                    this.controlMatrix.Add("Button_NavSetup02Left", 2);

                    this.controlMatrix.Add("Button_NavSetup03Up", 2);
                    this.controlMatrix.Add("Button_NavSetup03Right", 3);
                    this.controlMatrix.Add("Button_NavSetup03Down", 4);
                    this.controlMatrix.Add("Button_NavSetup03Left", 3);

                    this.controlMatrix.Add("Button_NavExitUp", 3);
                    this.controlMatrix.Add("Button_NavExitRight", 4);
                    this.controlMatrix.Add("Button_NavExitDown", 1);
                    this.controlMatrix.Add("Button_NavExitLeft", 4);
                }
            }

            if (this.imageMatrix == null)
            {
                this.imageMatrix = new Dictionary<string, string>();
                this.imageMatrix.Clear();

                // Keys made from a button name plus Up, Off or Down give the image resource for
                // that state. moveCursor builds its keys in this same way.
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
        }
    }
}
