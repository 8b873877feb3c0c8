/*
 * Builds and shows the help screen: a back button, a snap button, two labels showing the
 * controller speed and its units, and a full-screen background image. The constructor calls create
 * once to build the controls and the name-to-index map. draw then empties the main form and adds
 * the controls in the order that map expects. redraw is called repeatedly and looks controls up
 * through that map to refresh the snap button state and the speed text.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace CommandModule
{
    class MENU_Help : MENU_Base
    {
        /// <summary>
        /// Controls are built once in create and added to the main form again by every draw, so the
        /// same instances are reused each time this menu is shown.
        /// </summary>
        PictureBox pictureBox_Back;
            PictureBox pictureBox_Snap;
        Label label_Speed;
        Label label_SpeedUnits;

        PictureBox pictureBox_Background;

        public MENU_Help(SYS_Display DSP)
        {
            // events must be set before create, because create casts it to EVENT_Help to hook the
            // MouseDown handlers of both buttons.
            this.DSP = DSP;
            events = new EVENT_Help(DSP);
            create();
        }
        public override void redraw()
        {
            setBackButton(false);
            setButtonState(ref MENU_Base.SnapStateTimer, "Button_Snap", "PIC_BUTTON_Snap_DOWN", "PIC_BUTTON_Snap_UP");
            // Controls is indexed by the position stored in controlMatrix, so this finds the right
            // label only while draw adds controls in the order the map lists.
            DSP.mainForm.Controls[controlMatrix["Label_Speed"]].Text = SYS_Data.DState.PIT_ControllerSpeed.ToString();
            DSP.mainForm.Controls[controlMatrix["Label_SpeedUnits"]].Text = "[" + SYS_Data.DState.PIT_ControllerSpeed.GetUnitString() + "]";

        }
        public override void moveCursor()
        {
            // Focus goes to whichever control sits at index 0 of the form, and draw puts the back
            // button there.
            DSP.mainForm.Controls[controlMatrix["Button_Back"]].Focus();
        }

        public override void draw()
        {

            MainForm mainForm = DSP.mainForm;
            mainForm.Controls.Clear();
            // imageResource returns a fresh copy, so the old snap image is disposed before it is
            // replaced, putting the button back in its up state each time the menu is shown.
            if (pictureBox_Snap != null && pictureBox_Snap.Image != null)
            {
                pictureBox_Snap.Image.Dispose();
                pictureBox_Snap.Image = SYS_Display.imageResource("PIC_BUTTON_Snap_UP");
            }
            // The add order fixes each control's index: Back 0, Snap 1, Label_Speed 2,
            // Label_SpeedUnits 3, background 4, matching controlMatrix. Adding the background last
            // also places it behind the other controls.
            mainForm.Controls.Add(pictureBox_Back);
            mainForm.Controls.Add(pictureBox_Snap);
            mainForm.Controls.Add(label_Speed);
            mainForm.Controls.Add(label_SpeedUnits);
            mainForm.Controls.Add(pictureBox_Background);
            // Showing this menu requests the noLoad mode.
            SYS_Data.CMS.requestedMode.Mode = UNITS_Mode.noLoad;
        }

        public override void create()
        {
            this.pictureBox_Back = new PictureBox();
            this.pictureBox_Back.Name = "Button_Back";
            this.pictureBox_Back.Image =
                                SYS_Display.imageResource("PIC_BUTTON_Back_UP_Comms");
            this.pictureBox_Back.Size = new System.Drawing.Size(124, 114);
            this.pictureBox_Back.Location = new System.Drawing.Point(0, 526);
            this.pictureBox_Back.Text = "Stretch";
            this.pictureBox_Back.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox_Back.Visible = true;
            this.pictureBox_Back.MouseDown +=
                new MouseEventHandler(((EVENT_Help)this.events).MouseClick);

            this.pictureBox_Snap = new System.Windows.Forms.PictureBox();
            this.pictureBox_Snap.Name = "Button_Snap";
            this.pictureBox_Snap.Image =
                        SYS_Display.imageResource("PIC_BUTTON_Snap_UP");
            // Integer arithmetic scales the image to a third: 456 * 1 / 3 = 152 wide and 108 * 1 /
            // 3 = 36 high, so the button ends at x = 328 + 152 = 480.
            this.pictureBox_Snap.Size = new System.Drawing.Size(456 * 1 / 3, 108 * 1 / 3);
            this.pictureBox_Snap.Location = new System.Drawing.Point(328, 560);
            this.pictureBox_Snap.Text = "Stretch";
            this.pictureBox_Snap.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox_Snap.Visible = true;
            this.pictureBox_Snap.MouseDown +=
                new MouseEventHandler(((EVENT_Help)this.events).MouseClick);

            label_Speed = new Label();
            label_Speed.Name = "Label_Speed";
            label_Speed.Text = SYS_Data.DState.PIT_ControllerSpeed.ToString();
            label_Speed.Size = new System.Drawing.Size(120, 32);
            label_Speed.Location = new System.Drawing.Point(146, 608);
            label_Speed.TextAlign = System.Drawing.ContentAlignment.TopRight;
            label_Speed.Font = new System.Drawing.Font("Courier New", 12f, System.Drawing.FontStyle.Regular);
            label_Speed.BackColor = System.Drawing.Color.Black;
            label_Speed.ForeColor = System.Drawing.Color.White;

            label_SpeedUnits = new Label();
            label_SpeedUnits.Name = "Label_SpeedUnits";
            label_SpeedUnits.Text = "[" + SYS_Data.DState.PIT_ControllerSpeed.GetUnitString() + "]";
            label_SpeedUnits.Size = new System.Drawing.Size(120, 38);
            label_SpeedUnits.Location = new System.Drawing.Point(346, 596);
            label_SpeedUnits.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            label_SpeedUnits.Font = new System.Drawing.Font("FFX Rounded Light", 13f, System.Drawing.FontStyle.Regular);
            label_SpeedUnits.BackColor = System.Drawing.Color.Black;
            label_SpeedUnits.ForeColor = System.Drawing.Color.LightGray;

            pictureBox_Background = new PictureBox();
            pictureBox_Background.Name = "PIC_HelpMessage";
            // A Model_PDA value of 3 or 1 picks its own background, and every other value falls
            // back to the default image.
            switch (SYS_Config.Model_PDA)
            {
                case 3:
                    pictureBox_Background.Image = SYS_Display.imageResource("PIC_BACKGND_Help_DAP");
                    break;
                case 1:
                    pictureBox_Background.Image = SYS_Display.imageResource("PIC_BACKGND_Help_iPAQ");
                    break;
                default:
                    pictureBox_Background.Image = SYS_Display.imageResource("PIC_BACKGND_Help_Archer");
                    break;
            }
            // At 480 by 640 from the origin, the background spans the whole area the other
            // controls use; for example, the back button ends at y = 526 + 114 = 640.
            pictureBox_Background.Size = new System.Drawing.Size(480, 640);
            pictureBox_Background.Location = new System.Drawing.Point(0, 0);
            pictureBox_Background.Text = "Stretch";
            pictureBox_Background.SizeMode = PictureBoxSizeMode.StretchImage;
            createDictionaries();
        }

        public void createDictionaries()
        {
            // The map is built only while it is still null, so repeated calls keep the first
            // mapping. The indices must follow the add order in draw.
            if (controlMatrix == null)
            {
                controlMatrix = new Dictionary<string, int>();
                controlMatrix.Clear();
                controlMatrix.Add("Button_Back", 0);
                controlMatrix.Add("Button_Snap", 1);
                controlMatrix.Add("Label_Speed", 2);
                controlMatrix.Add("Label_SpeedUnits", 3);
                controlMatrix.Add("PIC_HelpMessage", 4);
            }
            if (imageMatrix == null)
            {
                // No image names are mapped for this menu, so the dictionary is only created
                // empty.
                imageMatrix = new Dictionary<string, string>();
                imageMatrix.Clear();
            }
        }
    }
}
