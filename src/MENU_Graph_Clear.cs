/*
 * Builds and shows the graph-clear confirmation screen: back, snap, yes and no buttons, the
 * current controller speed with its units, and a full-screen background. create() makes the
 * controls once and wires each button to the EVENT_Graph_Clear handler. draw() empties the form
 * and adds the controls back in the fixed order recorded in controlMatrix. redraw() and
 * moveCursor() then find controls by that index. Each draw also resets the snap, yes and no images
 * and clears yesButtonActive.
 */
#region --- USING ---
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
#endregion

namespace CommandModule
{
	// Graph Clear Confirmation
	class MENU_Graph_Clear : MENU_Base
	{
		#region --- VARIABLES ---
		// Back/Snap
		PictureBox pictureBox_Back = null;
		PictureBox pictureBox_Snap = null;

	    // Yes/No Buttons
        PictureBox pictureBox_Yes = null;
        PictureBox pictureBox_No = null;

		// Speed
        Label label_Speed = null;
		Label label_SpeedUnits = null;

		PictureBox pictureBox_Background = null;

		/// <summary>
		/// Public so other code can read or change it; draw() resets it to false each time the
		/// screen is shown.
		/// </summary>
		public bool yesButtonActive;
		#endregion

		#region --- FUNCTIONS ---
		// Constructor
		public MENU_Graph_Clear(SYS_Display DSP)
		{
			this.DSP = DSP;
			// Assigned before create() because create() casts events to EVENT_Graph_Clear when
			// attaching button handlers, which would fail on a null handler.
			events = new EVENT_Graph_Clear(DSP);
			create();
		}

		#region --- CLASS ENTRY POINTS ---
		// Redraw
		public override void redraw()
		{
			// Update Buttons
			setBackButton(false);
			// The snap timer is passed by ref so the call can update the shared MENU_Base value
			// directly.
			setButtonState(ref MENU_Base.SnapStateTimer, "Button_Snap", "PIC_BUTTON_Snap_DOWN", "PIC_BUTTON_Snap_UP");

			// Labels
			DSP.mainForm.Controls[controlMatrix["Label_Speed"]].Text = SYS_Data.DState.PIT_ControllerSpeed.ToString();
			// Both labels are rewritten on every redraw from PIT_ControllerSpeed, with the unit
			// text wrapped in square brackets.
			DSP.mainForm.Controls[controlMatrix["Label_SpeedUnits"]].Text = "[" + SYS_Data.DState.PIT_ControllerSpeed.GetUnitString() + "]";
		}

		// Move Cursor
		public override void moveCursor()
		{
			DSP.mainForm.Controls[controlMatrix["Button_Back"]].Focus();
		}

		// Draw Entire Screen
		public override void draw()
		{
			// Current Menu
			MainForm mainForm = DSP.mainForm;
			// Removing every control first lets the same control objects be added again each time
			// the screen is shown.
			mainForm.Controls.Clear();

			// Clear buttons
			if (pictureBox_Snap != null && pictureBox_Snap.Image != null)
			{
				// The current image is disposed before the replacement is loaded, so repeated
				// draws do not keep old bitmaps alive.
				pictureBox_Snap.Image.Dispose();
				pictureBox_Snap.Image = SYS_Display.imageResource("PIC_BUTTON_Snap_UP");
			}
			if (pictureBox_Yes != null && pictureBox_Yes.Image != null)
			{
				pictureBox_Yes.Image.Dispose();
				pictureBox_Yes.Image = SYS_Display.imageResource("PIC_BUTTON_GraphClear_Yes_OFF");
			}
			if (pictureBox_No != null && pictureBox_No.Image != null)
			{
				pictureBox_No.Image.Dispose();
				pictureBox_No.Image = SYS_Display.imageResource("PIC_BUTTON_GraphClear_No_UP");
			}

			// Add the following Controls:
			mainForm.Controls.Add(pictureBox_Back);
			mainForm.Controls.Add(pictureBox_Snap);
			mainForm.Controls.Add(pictureBox_Yes);
			mainForm.Controls.Add(pictureBox_No);
			mainForm.Controls.Add(label_Speed);
			mainForm.Controls.Add(label_SpeedUnits);
			// Added last, the background gets the highest index, and WinForms draws it behind
			// every earlier control; the Add order must also match the indices in controlMatrix.
			mainForm.Controls.Add(pictureBox_Background);

			// EVENT
			yesButtonActive = false;
		}

		// Control Creation
		public override void create()
		{
			// CONTROLS

	        pictureBox_Back = new PictureBox();
			pictureBox_Back.Name = "Button_Back";
			pictureBox_Back.Image = SYS_Display.imageResource("PIC_BUTTON_Back_UP_Comms");
			pictureBox_Back.Size = new Size(124, 114);
            // Positions are in pixels on the 480 by 640 layout that the background image fills.
            pictureBox_Back.Location = new Point(0, 526);
			pictureBox_Back.Text = "Stretch";
			pictureBox_Back.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_Back.Visible = true;
			// Hooked to MouseDown rather than Click, so the handler named MouseClick runs as soon
			// as the button is pressed.
			pictureBox_Back.MouseDown += ((EVENT_Graph_Clear)events).MouseClick;

			pictureBox_Snap = new PictureBox();
			pictureBox_Snap.Name = "Button_Snap";
			pictureBox_Snap.Image = SYS_Display.imageResource("PIC_BUTTON_Snap_UP");
			pictureBox_Snap.Size = new Size(152, 36);
            pictureBox_Snap.Location = new Point(328, 560);
			pictureBox_Snap.Text = "Stretch";
			pictureBox_Snap.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_Snap.Visible = true;
			pictureBox_Snap.MouseDown += ((EVENT_Graph_Clear)events).MouseClick;

			pictureBox_Yes = new PictureBox();
			pictureBox_Yes.Name = "Button_Yes";
			pictureBox_Yes.Image = SYS_Display.imageResource("PIC_BUTTON_GraphClear_Yes_OFF");
			pictureBox_Yes.Size = new Size(124, 66);
			pictureBox_Yes.Location = new Point(124, 440);
			pictureBox_Yes.Text = "Stretch";
			pictureBox_Yes.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_Yes.Visible = true;
			pictureBox_Yes.MouseDown += ((EVENT_Graph_Clear)events).MouseClick;

			pictureBox_No = new PictureBox();
			pictureBox_No.Name = "Button_No";
			pictureBox_No.Image = SYS_Display.imageResource("PIC_BUTTON_GraphClear_No_UP");
			pictureBox_No.Size = new Size(124, 66);
			pictureBox_No.Text = "Stretch";
			pictureBox_No.SizeMode = PictureBoxSizeMode.StretchImage;
			pictureBox_No.Location = new Point(288, 440);
			pictureBox_No.Visible = true;
			pictureBox_No.MouseDown += ((EVENT_Graph_Clear)events).MouseClick;
			
			label_Speed = new Label();
			label_Speed.Name = "Label_Speed";
			label_Speed.Text = SYS_Data.DState.PIT_ControllerSpeed.ToString();
			label_Speed.Size = new Size(120, 32);
			label_Speed.Location = new Point(146, 608);
			label_Speed.TextAlign = ContentAlignment.TopRight;
			// A fixed-width font with right alignment keeps the digits in the same columns as the
			// speed changes.
			label_Speed.Font = new System.Drawing.Font("Courier New", 12.0f, System.Drawing.FontStyle.Regular);
			label_Speed.BackColor = Color.Black;
			label_Speed.ForeColor = Color.White;

			label_SpeedUnits = new Label();
			label_SpeedUnits.Name = "Label_SpeedUnits";
			label_SpeedUnits.Text = "[" + SYS_Data.DState.PIT_ControllerSpeed.GetUnitString() + "]";
			label_SpeedUnits.Size = new Size(120, 38);
			label_SpeedUnits.Location = new Point(346, 596);
			label_SpeedUnits.TextAlign = ContentAlignment.TopCenter;
			label_SpeedUnits.Font = new System.Drawing.Font("FFX Rounded Light", 13.0f, System.Drawing.FontStyle.Regular);
			label_SpeedUnits.BackColor = Color.Black;
			label_SpeedUnits.ForeColor = Color.LightGray;

            pictureBox_Background = new PictureBox();
			// The background has no input handler, so touches on it do nothing.
			pictureBox_Background.Name = "PIC_Background";
			pictureBox_Background.Text = "Stretch";
			pictureBox_Background.SizeMode = PictureBoxSizeMode.StretchImage;
			pictureBox_Background.Image = SYS_Display.imageResource("PIC_BACKGND_Graph_Clear");
			pictureBox_Background.Size = new Size(480, 640);
			pictureBox_Background.Location = new Point(0, 0);

			// DICTIONARIES
			createDictionaries();
		}

		// Create Static Dictionaries
		public void createDictionaries()
		{
			// The maps are built only when null, so a second create() keeps the existing entries
			// instead of adding the same keys again, which Dictionary.Add would reject.
			if (controlMatrix == null)
			{
				controlMatrix = new Dictionary<string, int>();
				controlMatrix.Clear();

				// Indices 0 to 6 are positions in mainForm.Controls and must follow the Add order
				// in draw().
				controlMatrix.Add("Button_Back", 0);
				controlMatrix.Add("Button_Snap", 1);
				controlMatrix.Add("Button_Yes", 2);
				controlMatrix.Add("Button_No", 3);
				controlMatrix.Add("Label_Speed", 4);
				controlMatrix.Add("Label_SpeedUnits", 5);
				controlMatrix.Add("PIC_Background", 6);
			}

			if (imageMatrix == null)
			{
				// This screen registers no images by name, so imageMatrix stays empty.
				imageMatrix = new Dictionary<string, string>();
				imageMatrix.Clear();
			}
		}
		#endregion
		#endregion
	}
}
