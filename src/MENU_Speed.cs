/*
 * Builds the speed screen's picture-box buttons and labels once, then places them on the shared
 * main form and refreshes them from the requested and measured speed data. The constructor calls
 * create(), which makes every control and then fills the name-to-index and image lookup tables.
 * draw() clears the form and adds the controls in a fixed order. redraw() and moveCursor() then
 * reach those controls by their position in the form's Controls collection, so they rely on draw()
 * having filled the form first. draw() also sets the requested control mode to speed.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace CommandModule
{
	//
	// Speed Menu Class
	//
	internal class MENU_Speed : MENU_Base
	{
		// Field Defs
		private PictureBox              pictureBox_Back;
		/// <summary>
		/// The four arrow boxes form a cross around pictureBox_Resolution: up and down share x 208,
		/// and left and right share y 364.
		/// </summary>
		private PictureBox              pictureBox_ARROW_Up;
		private PictureBox              pictureBox_ARROW_Right;
		private PictureBox              pictureBox_ARROW_Down;
		private PictureBox              pictureBox_ARROW_Left;
		private PictureBox              pictureBox_Snap;
		private PictureBox              pictureBox_Balance;
		/// <summary>
		/// These three labels show the requested speed, the controller's measured speed and that
		/// speed's units; their text is rewritten on every redraw().
		/// </summary>
		private System.Windows.Forms.Label label_RequestedSpeed;
		private System.Windows.Forms.Label label_Speed;
		private System.Windows.Forms.Label label_SpeedUnits;
		private PictureBox              pictureBox_Resolution;
		private PictureBox              pictureBox_SpeedTitle;
		private PictureBox              pictureBox_Background;
	
		//
		//	Constructor
		//
		public MENU_Speed( SYS_Display DSP )
		{
			// DSP and events must both be set before create() runs, because create() builds images
			// through SYS_Display and subscribes every clickable control to this.events cast to
			// EVENT_Speed.
			this.DSP = DSP;
			// an event listener
			this.events = new EVENT_Speed( DSP );

			// Add the controls to this Menu
			this.create();
		}

		//
		//	Redraw - check current state of menu items and update accordingly
		//
		public override void redraw()
		{
			this.setBackButton( false );

			// Each call passes a state timer by reference, letting the callee update it, together
			// with the control's controlMatrix key and the names of its pressed and released
			// images.
			this.setButtonState( ref SnapStateTimer,	"Button_Snap",		"PIC_BUTTON_Snap_DOWN",	"PIC_BUTTON_Snap_UP" );

			// The four arrows follow the same pattern, with a red highlighted image as the pressed
			// look and a blue image as the released look.
			this.setButtonState( ref UpArrowStateTimer, 	"Button_Up",   		"PIC_ARROW_Up_RedHightlighted",		"PIC_ARROW_Up_Blue" );
			this.setButtonState( ref RightArrowStateTimer,	"Button_Right",		"PIC_ARROW_Right_RedHightlighted",	"PIC_ARROW_Right_Blue" );
			this.setButtonState( ref DownArrowStateTimer, 	"Button_Down", 		"PIC_ARROW_Down_RedHighlighted",	"PIC_ARROW_Down_Blue" );
			this.setButtonState( ref LeftArrowStateTimer, 	"Button_Left", 		"PIC_ARROW_Left_RedHightlighted",	"PIC_ARROW_Left_Blue" );

			// Resolution picture
			((PictureBox)DSP.mainForm.Controls[ controlMatrix["PIC_Resolution"] ]).Image.Dispose();
			((PictureBox)DSP.mainForm.Controls[ controlMatrix["PIC_Resolution"] ]).Image = SYS_Display.imageResource( DSP.menuSpeed.imageMatrix[ "UnitImage_" + SYS_Data.CMS.requestedSpeed.GetUnitString() + SYS_Data.CMS.requestedSpeed.ResolutionType.ToString() ] );

			// Bed Speed and Bed Speed Units
			DSP.mainForm.Controls[ controlMatrix["Label_RequestedSpeed"] ].Text  = SYS_Data.CMS.requestedSpeed.ToString();
			// Label_Speed shows the controller's measured speed, while Label_RequestedSpeed above
			// shows the requested value; both are re-read on every redraw.
			DSP.mainForm.Controls[ controlMatrix["Label_Speed"] ].Text = SYS_Data.DState.PIT_ControllerSpeed.ToString();
            
            // The units are wrapped in brackets, so a unit string of "rpm" displays as "[rpm]";
            // they follow the controller speed's units, not the requested speed's.
            DSP.mainForm.Controls[ controlMatrix["Label_SpeedUnits"] ].Text = "[" + SYS_Data.DState.PIT_ControllerSpeed.GetUnitString() + "]";
        }

		//
		// Set the Cursor 
		//	- Move cursor to the "Back" button - nothing else (yet) can accept the cursor
		//
		public override void moveCursor()
		{
			// Index 0 in controlMatrix is the Back button, the first control draw() adds, so this
			// focuses it only while this menu's controls are on the form.
			DSP.mainForm.Controls[ controlMatrix["Button_Back"] ].Focus();
		}

		//
		// Draw Speed Menu
		//
		public override void draw()
		{
			// See Base Class for detailed comments
			MainForm mainForm = DSP.mainForm;

			// Clear all the menu items first
			mainForm.Controls.Clear();

			// If the SNAP button is still displayed, reset the picture
			if ( ( pictureBox_Snap != null ) && ( pictureBox_Snap.Image != null ) )
			{
				// A Snap button still showing its pressed image from an earlier visit is returned
				// to its released image; the old image is disposed before it is replaced.
				pictureBox_Snap.Image.Dispose();
				pictureBox_Snap.Image = SYS_Display.imageResource( "PIC_BUTTON_Snap_UP" );
			}

			// Add the new menu items
			mainForm.Controls.Add( this.pictureBox_Back );
			// The order of these Add calls, starting with Back just above, fixes each control's
			// index in mainForm.Controls and must match the numbers in controlMatrix (Back 0
			// through the background 12); reordering them makes redraw() and moveCursor() address
			// the wrong controls.
			mainForm.Controls.Add( this.pictureBox_ARROW_Up );
			mainForm.Controls.Add( this.pictureBox_ARROW_Right );
			mainForm.Controls.Add( this.pictureBox_ARROW_Down );
			mainForm.Controls.Add( this.pictureBox_ARROW_Left );
			mainForm.Controls.Add( this.pictureBox_Snap );
			mainForm.Controls.Add( this.pictureBox_Balance );
			mainForm.Controls.Add( this.label_RequestedSpeed );
			mainForm.Controls.Add( this.label_Speed );
			mainForm.Controls.Add( this.label_SpeedUnits );
			mainForm.Controls.Add( this.pictureBox_Resolution );
			mainForm.Controls.Add( this.pictureBox_SpeedTitle );
			// Added last, the background gets index 12 and sits at the bottom of the WinForms
			// z-order, behind every button and label.
			mainForm.Controls.Add( this.pictureBox_Background );

			// speed title
			if ( pictureBox_SpeedTitle.Image != null )
			    pictureBox_SpeedTitle.Image.Dispose();

			// Road control with rpm working units shows the Engine title, road control with any
			// other units shows the Road title, and every other speed control type shows the
			// Engine title.
			if ( SYS_Config.SpeedControl == SPEED_CONTROL_TYPE.road )
			{
				if ( SYS_Data.DState.PIT_ControllerSpeed.WorkingUnits == UNITS_TYPE.rpm )
				    pictureBox_SpeedTitle.Image = SYS_Display.imageResource( "PIC_SPEED_TITLE_Engine" );
				else
				    pictureBox_SpeedTitle.Image = SYS_Display.imageResource( "PIC_SPEED_TITLE_Road" );
			}
			else
			{
				 pictureBox_SpeedTitle.Image = SYS_Display.imageResource( "PIC_SPEED_TITLE_Engine" );
			}
			 // The title box is created hidden and becomes visible only here, once an image
			 // matching the configuration has been set.
			 pictureBox_SpeedTitle.Visible = true;

			// background
			if ( pictureBox_Background.Image != null ) 
			    pictureBox_Background.Image.Dispose();

			// A 2WD bed gets the 2WD background and a hidden Balance button; a 4WD bed gets the
			// 4WD background and a visible Balance button.
			if ( SYS_Config.IsA4wdBed == false )
			{
    			pictureBox_Background.Image =  SYS_Display.imageResource( "PIC_BACKGND_Speed2WD" );
				pictureBox_Balance.Visible = false;
			}
			else
			{
    			pictureBox_Background.Image =  SYS_Display.imageResource( "PIC_BACKGND_Speed4WD" );
				if ( pictureBox_Balance.Image != null ) 
				    pictureBox_Balance.Image.Dispose();

				// Setting the released image again clears any pressed look left on the Balance
				// button from an earlier visit.
				pictureBox_Balance.Image = SYS_Display.imageResource( "PIC_BUTTON_Balance_UP" );
				pictureBox_Balance.Visible = true;
			}

			// Update the Control Mode
			SYS_Data.CMS.requestedMode.Mode = UNITS_Mode.speed;           
		}
		
		//
		// Create the Menu Items
		//	- Called from the constructor of this class
		//	- This function is only called once
		//
		public override void create()
		{
			// pictureBox_Back (Button_Back)
			this.pictureBox_Back = new System.Windows.Forms.PictureBox();

			// Each control's Name equals its key in controlMatrix, although redraw() and
			// moveCursor() look controls up by index, not by name.
			this.pictureBox_Back.Name = "Button_Back";
			this.pictureBox_Back.Image =    SYS_Display.imageResource( "PIC_BUTTON_Back_UP_Comms" );
			// At (0, 526) with height 114, the Back button's bottom edge meets the 640-pixel
			// height of the background.
			this.pictureBox_Back.Size =     new System.Drawing.Size( 124, 114 );
			this.pictureBox_Back.Location = new System.Drawing.Point( 0, 526 );
			this.pictureBox_Back.Text = "Stretch";
			this.pictureBox_Back.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox_Back.Visible = true;
            // The handler is attached to MouseDown, so EVENT_Speed.MouseClick runs on press rather
            // than release; the cast relies on the constructor having stored an EVENT_Speed in
            // events.
            this.pictureBox_Back.MouseDown += new System.Windows.Forms.MouseEventHandler(((EVENT_Speed)this.events).MouseClick);

			// pictureBox_ARROW_Up (Button_Up)
			this.pictureBox_ARROW_Up = new System.Windows.Forms.PictureBox();

			this.pictureBox_ARROW_Up.Name = "Button_Up";
			this.pictureBox_ARROW_Up.Image =    SYS_Display.imageResource( "PIC_ARROW_Up_Blue" );
			this.pictureBox_ARROW_Up.Size =     new System.Drawing.Size( 110, 98 );
			// Up and Down are 110 by 98 at y 270 and 450; Left and Right are 80 by 90 at x 72 and
			// 382. Together they surround the resolution picture at (158, 368).
			this.pictureBox_ARROW_Up.Location = new System.Drawing.Point( 208, 270 );
			this.pictureBox_ARROW_Up.Text = "Stretch";
			this.pictureBox_ARROW_Up.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox_ARROW_Up.Visible = true;
            this.pictureBox_ARROW_Up.MouseDown += new System.Windows.Forms.MouseEventHandler(((EVENT_Speed)this.events).MouseClick);

			// pictureBox_ARROW_Right (Button_Right)
			this.pictureBox_ARROW_Right = new System.Windows.Forms.PictureBox();

			this.pictureBox_ARROW_Right.Name = "Button_Right";
			this.pictureBox_ARROW_Right.Image =    SYS_Display.imageResource( "PIC_ARROW_Right_Blue" );
			this.pictureBox_ARROW_Right.Size =     new System.Drawing.Size( 80, 90 );
			this.pictureBox_ARROW_Right.Location = new System.Drawing.Point( 382, 364 );
			this.pictureBox_ARROW_Right.Text = "Stretch";
			this.pictureBox_ARROW_Right.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox_ARROW_Right.Visible = true;
            this.pictureBox_ARROW_Right.MouseDown += new System.Windows.Forms.MouseEventHandler(((EVENT_Speed)this.events).MouseClick);

			// pictureBox_ARROW_Down (Button_Down)
			this.pictureBox_ARROW_Down = new System.Windows.Forms.PictureBox();

			this.pictureBox_ARROW_Down.Name = "Button_Down";
			this.pictureBox_ARROW_Down.Image =    SYS_Display.imageResource( "PIC_ARROW_Down_Blue" );
			this.pictureBox_ARROW_Down.Size =     new System.Drawing.Size( 110, 98 );
			this.pictureBox_ARROW_Down.Location = new System.Drawing.Point( 208, 450 );
			this.pictureBox_ARROW_Down.Text = "Stretch";
			this.pictureBox_ARROW_Down.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox_ARROW_Down.Visible = true;
            this.pictureBox_ARROW_Down.MouseDown += new System.Windows.Forms.MouseEventHandler(((EVENT_Speed)this.events).MouseClick);

			// pictureBox_ARROW_Left (Button_Left)
			this.pictureBox_ARROW_Left = new System.Windows.Forms.PictureBox();

			this.pictureBox_ARROW_Left.Name = "Button_Left";
			this.pictureBox_ARROW_Left.Image =    SYS_Display.imageResource( "PIC_ARROW_Left_Blue" );
			this.pictureBox_ARROW_Left.Size =     new System.Drawing.Size( 80, 90 );
			this.pictureBox_ARROW_Left.Location = new System.Drawing.Point( 72, 364 );
			this.pictureBox_ARROW_Left.Text = "Stretch";
			this.pictureBox_ARROW_Left.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox_ARROW_Left.Visible = true;
            this.pictureBox_ARROW_Left.MouseDown += new System.Windows.Forms.MouseEventHandler(((EVENT_Speed)this.events).MouseClick);

			// pictureBox_Snap (Button_Snap)
			this.pictureBox_Snap = new System.Windows.Forms.PictureBox();

			this.pictureBox_Snap.Name = "Button_Snap";
			this.pictureBox_Snap.Image =    SYS_Display.imageResource( "PIC_BUTTON_Snap_UP" );
			this.pictureBox_Snap.Size =     new System.Drawing.Size( 152, 36 );
			this.pictureBox_Snap.Location = new System.Drawing.Point( 328, 560 );
			this.pictureBox_Snap.Text = "Stretch";
			this.pictureBox_Snap.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox_Snap.Visible = true;
            this.pictureBox_Snap.MouseDown += new System.Windows.Forms.MouseEventHandler(((EVENT_Speed)this.events).MouseClick);

			// pictureBox_Balance (Button_Balance)
			this.pictureBox_Balance = new System.Windows.Forms.PictureBox();

			this.pictureBox_Balance.Name = "Button_Balance";
			this.pictureBox_Balance.Image =    SYS_Display.imageResource( "PIC_BUTTON_Balance_UP" );
			this.pictureBox_Balance.Size =     new System.Drawing.Size( 238, 58 );
			this.pictureBox_Balance.Location = new System.Drawing.Point( 144, 182 );
			this.pictureBox_Balance.Text = "Stretch";
			this.pictureBox_Balance.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			// Balance starts hidden, and draw() shows it only for a 4WD bed.
			this.pictureBox_Balance.Visible = false;
            this.pictureBox_Balance.MouseDown += new System.Windows.Forms.MouseEventHandler(((EVENT_Speed)this.events).MouseClick);

			// label_RequestedSpeed (Label_RequestedSpeed)
			this.label_RequestedSpeed = new System.Windows.Forms.Label();

			this.label_RequestedSpeed.Name = "Label_RequestedSpeed";
			// This initial text is a snapshot of the requested speed taken at creation; redraw()
			// keeps it current.
			this.label_RequestedSpeed.Text =     SYS_Data.CMS.requestedSpeed.ToString();
			this.label_RequestedSpeed.Size =     new System.Drawing.Size(280, 80);
			this.label_RequestedSpeed.Location = new System.Drawing.Point( 140, 74 );
			// Right alignment in a fixed-width font keeps the last digit in the same place as the
			// value's length changes.
			this.label_RequestedSpeed.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.label_RequestedSpeed.Font =     new System.Drawing.Font("Courier New", 30, System.Drawing.FontStyle.Regular);
			this.label_RequestedSpeed.BackColor = System.Drawing.Color.White;
			this.label_RequestedSpeed.ForeColor = System.Drawing.Color.Black;

			// label_Speed (Label_Speed)
			this.label_Speed = new System.Windows.Forms.Label();

			// None of the labels is subscribed to the event listener; only the picture-box buttons
			// and the resolution picture are.
			this.label_Speed.Name = "Label_Speed";
			this.label_Speed.Text =     SYS_Data.DState.PIT_ControllerSpeed.ToString();
			this.label_Speed.Size =     new System.Drawing.Size( 120, 32 );
			this.label_Speed.Location = new System.Drawing.Point( 146, 608 );
			this.label_Speed.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.label_Speed.Font =     new System.Drawing.Font("Courier New", 12, System.Drawing.FontStyle.Regular);
			this.label_Speed.BackColor =System.Drawing.Color.Black;
			this.label_Speed.ForeColor =System.Drawing.Color.White;

			// label_SpeedUnits (Label_SpeedUnits)
			this.label_SpeedUnits = new System.Windows.Forms.Label();

			this.label_SpeedUnits.Name = "Label_SpeedUnits";
			this.label_SpeedUnits.Text =     "[" + SYS_Data.DState.PIT_ControllerSpeed.GetUnitString() +  "]";
			this.label_SpeedUnits.Size =     new System.Drawing.Size( 120, 38 );
			this.label_SpeedUnits.Location = new System.Drawing.Point( 346, 596 );
			this.label_SpeedUnits.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.label_SpeedUnits.Font =     new System.Drawing.Font("FFX Rounded Light", 13, System.Drawing.FontStyle.Regular);
			this.label_SpeedUnits.BackColor =System.Drawing.Color.Black;
			this.label_SpeedUnits.ForeColor =System.Drawing.Color.LightGray;

			//
			// pictureBox_Resolution
			//
			this.pictureBox_Resolution = new System.Windows.Forms.PictureBox();

			this.pictureBox_Resolution.Name = "PIC_Resolution";
			// The starting image is the coarse one shared by km/h and mph; redraw() replaces it
			// with the image for the current units and resolution.
			this.pictureBox_Resolution.Image =    SYS_Display.imageResource( "PIC_RES_Inc_10_0__1_0_Blue" );
			this.pictureBox_Resolution.Size =     new System.Drawing.Size( 222, 82 );
			this.pictureBox_Resolution.Location = new System.Drawing.Point( 158, 368 );
			this.pictureBox_Resolution.Text = "Stretch";
			this.pictureBox_Resolution.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox_Resolution.Visible = true;
            // The resolution picture takes MouseDown like the buttons, unlike the title and
            // background pictures.
            this.pictureBox_Resolution.MouseDown += new System.Windows.Forms.MouseEventHandler(((EVENT_Speed)this.events).MouseClick);

			//
			// SpeedTitle
			//
			this.pictureBox_SpeedTitle = new System.Windows.Forms.PictureBox();

			this.pictureBox_SpeedTitle.Name = "PIC_SpeedTitle";
			// The title starts with the Road image and hidden; draw() picks the real title and
			// shows it.
			this.pictureBox_SpeedTitle.Image =    SYS_Display.imageResource( "PIC_SPEED_TITLE_Road" );
			this.pictureBox_SpeedTitle.Size =     new System.Drawing.Size( 54, 160 );
			this.pictureBox_SpeedTitle.Location = new System.Drawing.Point( 0, 290 );
			this.pictureBox_SpeedTitle.Text = "Stretch";
			this.pictureBox_SpeedTitle.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox_SpeedTitle.Visible = false;

			//
			// Background image
			//
			this.pictureBox_Background = new System.Windows.Forms.PictureBox();

			this.pictureBox_Background.Name = "PIC_Speed";
			this.pictureBox_Background.Image =  SYS_Display.imageResource( "PIC_BACKGND_Speed2WD" );
			// At 480 by 640 from the origin, the background spans the whole area used by the other
			// controls.
			this.pictureBox_Background.Size =  new System.Drawing.Size( 480, 640 );
			this.pictureBox_Background.Location = new System.Drawing.Point( 0, 0 );
			this.pictureBox_Background.Text = "Stretch";
			this.pictureBox_Background.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
		
			//
			// Load the dictionaries that will have the menu to control
			//  id mappings as well as control management.
			//
			createDictionaries();
		}

		//
		//  Create the Dictionaries
		//
		public void createDictionaries()
		{
			//
			// SpeedMenu related dictionaries
			//  Control id to Controller/image ID dictionaries
			//
			// Shared between Speed and the Call and Response MENUS
			if (  controlMatrix == null )
			{
				// Both tables are built only while still null, so a table already filled, by this
				// menu or by another menu sharing it, is kept as it is.
				controlMatrix = new Dictionary<string, int>();
			    controlMatrix.Clear();

				// Each value here must equal that control's position in mainForm.Controls, which
				// comes from the Add order in draw().
				controlMatrix.Add( "Button_Back",				0 );
				controlMatrix.Add( "Button_Up",					1 );
				controlMatrix.Add( "Button_Right",				2 );
				controlMatrix.Add( "Button_Down",				3 );
				controlMatrix.Add( "Button_Left",				4 );
				controlMatrix.Add( "Button_Snap",				5 );
				controlMatrix.Add( "Button_Balance",			6 );

				controlMatrix.Add( "Label_RequestedSpeed",		7 );
				controlMatrix.Add( "Label_Speed",				8 );
				controlMatrix.Add( "Label_SpeedUnits",			9 );
			    controlMatrix.Add( "PIC_Resolution",			10 );
			    controlMatrix.Add( "PIC_SpeedTitle",			11 );
			    // PIC_Speed is the Name given to the background picture.
			    controlMatrix.Add( "PIC_Speed",					12 );
			}

			if (  imageMatrix == null )
			{
				// Keys are "UnitImage_" plus the unit string plus the resolution type's name,
				// matching the lookup in redraw(). For example, km/h at fine resolution gives
				// "UnitImage_km/hfine", which selects "PIC_RES_Inc_5_0__0_5_Blue". A combination
				// with no entry makes the dictionary indexer in redraw() throw
				// KeyNotFoundException.
				imageMatrix = new Dictionary<string, string>();
			    imageMatrix.Clear();

			    imageMatrix.Add( "UnitImage_km/hfine",			"PIC_RES_Inc_5_0__0_5_Blue" );
			    imageMatrix.Add( "UnitImage_km/hcoarse",		"PIC_RES_Inc_10_0__1_0_Blue" );
			    imageMatrix.Add( "UnitImage_mphfine",			"PIC_RES_Inc_2_5__0_2_Blue" );
			    // Coarse mph maps to the same image as coarse km/h; only the fine entries differ
			    // between the two units.
			    imageMatrix.Add( "UnitImage_mphcoarse",			"PIC_RES_Inc_10_0__1_0_Blue" );
			    imageMatrix.Add( "UnitImage_rpmfine",			"PIC_RES_Inc_50_0__5_0_Blue" );
			    imageMatrix.Add( "UnitImage_rpmcoarse",			"PIC_RES_Inc_100_0__10_0_Blue" );
			}
		}
	}
}
