/* MENU_Config_Setup01.cs - Menu Object for CONFIG Sub-Menu: SETUP01 (Base Class is Menu_Base)
 */
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace CommandModule 
{
	/// <summary>
	/// Builds one configuration screen from picture boxes and labels. Some show the speed-control
	/// source, the two fan modes and the controller speed; the rest are buttons for changing those
	/// settings and for moving between setup pages. The constructor stores the display and an event
	/// object, then create builds every control once, wires the buttons' MouseDown to that object's
	/// MouseClick, and fills two lookup tables. draw clears the main form and re-adds the same
	/// controls in a fixed order, so each control's position in mainForm.Controls equals its
	/// controlMatrix index, which the status updaters and redraw rely on. draw also puts the cursor
	/// on the first navigation button, which redraw and moveCursor need before they run.
	/// </summary>
	internal class MENU_Config_Setup01 : MENU_Base 
	{
        // Menu Controls
        private PictureBox pictureBox_SpeedControlStatus       = null;
        /// <summary>
        /// Each control is built once in create and reused; draw only removes the controls from the
        /// form and adds them back, so these references stay valid for as long as the menu exists.
        /// </summary>
        private PictureBox pictureBox_SpeedControlChange       = null;
        private PictureBox pictureBox_FanStatus1               = null;
        private PictureBox pictureBox_FanChange1               = null;
        private PictureBox pictureBox_FanStatus2               = null;
        private PictureBox pictureBox_FanChange2               = null;
        private PictureBox pictureBox_NavSetup01               = null;
        private PictureBox pictureBox_NavSetup02               = null;
        private PictureBox pictureBox_NavSetup03               = null;
        private PictureBox pictureBox_NavSetupExit             = null;
        private PictureBox pictureBox_Back                     = null;
        private PictureBox pictureBox_Snap                     = null;
        /// <summary>
        /// The two labels show the controller speed and its unit string; they have controlMatrix
        /// slots 12 and 13 but no imageMatrix entries.
        /// </summary>
        private Label      label_Speed                         = null;
        private Label      label_SpeedUnits                    = null;
        /// <summary>
        /// Full-screen 480x640 image placed at the origin; draw adds it last so it sits behind
        /// every other control.
        /// </summary>
        private PictureBox pictureBox_Background               = null;
        /// <summary>
        /// Cursor bookkeeping: currentButton is the selected control and oldButton the one selected
        /// before the last moveCursor. draw sets both to NavSetup01, and redraw reads
        /// currentButton.Name, so neither may be null once draw has run.
        /// </summary>
        public PictureBox oldButton                          = null;
        public PictureBox currentButton                      = null;

        // Button Timers
        public byte SpeedControlChangeTimer                  = 0;
        /// <summary>
        /// Per-button byte counters passed by ref to setButtonState in redraw; these two start at
        /// zero as byte defaults, the same value SpeedControlChangeTimer gets from its explicit
        /// initializer.
        /// </summary>
        public byte FanChangeTimer1;
        public byte FanChangeTimer2;

      //*********************************************************
      // Class Implementation
      //*********************************************************
        public MENU_Config_Setup01(SYS_Display DSP) 
        {
            this.DSP = DSP;
			// events must be assigned before create runs, because create casts it to
			// EVENT_Config_Setup01 to attach each button's MouseDown handler and cannot do that
			// without it.
			this.events = new EVENT_Config_Setup01(DSP);

            create();
        }
        /// <summary>
        /// Refreshes button artwork and the speed text without rebuilding the screen. It reads
        /// currentButton.Name, so draw must have run first. The three setButtonState calls for each
        /// change button differ only in their last image: UP when the cursor is on that button, OFF
        /// otherwise. For example, with the cursor on Button_FanChange1, FanChange1 gets the UP
        /// variant and the other two change buttons get the OFF variant.
        /// </summary>
        public override void redraw()
        {
            // Button: BACK
            setBackButton(false);
 
            // Button: SNAP
            setButtonState(ref SnapStateTimer, "Button_Snap", "PIC_BUTTON_Snap_DOWN", "PIC_BUTTON_Snap_UP"		      	  );  

            // Button: SpeedControlChange
            if (currentButton.Name == "Button_SpeedControlChange")
                setButtonState(ref SpeedControlChangeTimer, "Button_SpeedControlChange", "PIC_BUTTON_Setup01_SpeedControlChange_DOWN", "PIC_BUTTON_Setup01_SpeedControlChange_UP");
            else
                setButtonState(ref SpeedControlChangeTimer, "Button_SpeedControlChange", "PIC_BUTTON_Setup01_SpeedControlChange_DOWN", "PIC_BUTTON_Setup01_SpeedControlChange_OFF");

            // Button: FanChange1
            if (currentButton.Name == "Button_FanChange1")
                setButtonState(ref FanChangeTimer1, "Button_FanChange1", "PIC_BUTTON_Setup01_FanChange1_DOWN", "PIC_BUTTON_Setup01_FanChange1_UP");
            else
                setButtonState(ref FanChangeTimer1, "Button_FanChange1", "PIC_BUTTON_Setup01_FanChange1_DOWN", "PIC_BUTTON_Setup01_FanChange1_OFF");

            // Button: FanChange2
            if (currentButton.Name == "Button_FanChange2")
                setButtonState(ref FanChangeTimer2, "Button_FanChange2", "PIC_BUTTON_Setup01_FanChange2_DOWN", "PIC_BUTTON_Setup01_FanChange2_UP");
            else
                setButtonState(ref FanChangeTimer2, "Button_FanChange2", "PIC_BUTTON_Setup01_FanChange2_DOWN", "PIC_BUTTON_Setup01_FanChange2_OFF");

            // Speed Control Label
            DSP.mainForm.Controls[controlMatrix["Label_Speed"]].Text      = SYS_Data.DState.PIT_ControllerSpeed.ToString();
            // Both labels are found by their controlMatrix index in mainForm.Controls, so they
            // only update correctly while draw's add order holds; the units text is wrapped in
            // brackets, so a unit string X shows as [X].
            DSP.mainForm.Controls[controlMatrix["Label_SpeedUnits"]].Text = "[" + SYS_Data.DState.PIT_ControllerSpeed.GetUnitString() + "]";
        }

		/// <summary>
		/// Moves the highlight. The previous button gets its Off image, and the new one gets its Up
		/// image and Focus; oldButton then catches up so the next move starts from here. Images are
		/// looked up in DSP.currentMenu.imageMatrix as the control Name plus Off or Up. Both
		/// buttons must therefore be among the seven entries there: the three change buttons and
		/// the four navigation buttons. Back, Snap and the status icons have no entry, and a lookup
		/// with them throws KeyNotFoundException.
		/// </summary>
		public override void moveCursor() 
        {
			// Each old image is disposed before it is replaced. When oldButton and currentButton
			// are the same control, as right after draw, it is first set to Off and then
			// immediately overwritten with Up, so it ends highlighted.
			if (oldButton.Image != null) oldButton.Image.Dispose();
            oldButton.Image = SYS_Display.imageResource(DSP.currentMenu.imageMatrix[(oldButton.Name + "Off")]);           

            if (currentButton.Image != null) currentButton.Image.Dispose();
            currentButton.Image = SYS_Display.imageResource(DSP.currentMenu.imageMatrix[(currentButton.Name + "Up")]);
            currentButton.Focus();

            oldButton = currentButton;
		}

        /// <summary>
        /// Shows the icon for fan 1's mode. Each of the four listed modes disposes the current
        /// image, loads the matching Fan1 indicator and makes the icon visible. Any other value
        /// falls to default and changes nothing, so the icon keeps its earlier image and
        /// visibility; after create that means hidden. The image is disposed without a null check,
        /// so the icon must already hold one, and create gives it the Fan1Off image.
        /// </summary>
        public void update_FanStatus1(FAN_CONTROL_TYPE fanMode)
        {
            // The icon is found by index through the current menu's controlMatrix. This works only
            // after draw has added the controls in index order and while this menu is
            // DSP.currentMenu; before that, the index may reach another control or none.
            PictureBox currentIcon = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Icon_FanStatus1"]];
            switch (fanMode)
            {
                case FAN_CONTROL_TYPE.STATE_PC:
                    currentIcon.Image.Dispose();
                    currentIcon.Image = SYS_Display.imageResource("PIC_CONFIG_Indicator_Fan1PC");
                    currentIcon.Visible = true;
                    break;

                case FAN_CONTROL_TYPE.STATE_off:
                    currentIcon.Image.Dispose();
                    currentIcon.Image = SYS_Display.imageResource("PIC_CONFIG_Indicator_Fan1Off");
                    currentIcon.Visible = true;
                    break;

                case FAN_CONTROL_TYPE.STATE_on:
                    currentIcon.Image.Dispose();
                    currentIcon.Image = SYS_Display.imageResource("PIC_CONFIG_Indicator_Fan1On");
                    currentIcon.Visible = true;
                    break;

                case FAN_CONTROL_TYPE.STATE_auto:
                    currentIcon.Image.Dispose();
                    currentIcon.Image = SYS_Display.imageResource("PIC_CONFIG_Indicator_Fan1Auto");
                    currentIcon.Visible = true;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Same as update_FanStatus1 but for the second fan icon, using the Fan2 indicator images;
        /// an unlisted mode again leaves the icon untouched and possibly hidden.
        /// </summary>
        public void update_FanStatus2(FAN_CONTROL_TYPE fanMode)
        {
            PictureBox currentIcon = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Icon_FanStatus2"]];
            switch (fanMode)
            {
                case FAN_CONTROL_TYPE.STATE_PC:
                    currentIcon.Image.Dispose();
                    currentIcon.Image = SYS_Display.imageResource("PIC_CONFIG_Indicator_Fan2PC");
                    currentIcon.Visible = true;
                    break;

                case FAN_CONTROL_TYPE.STATE_off:
                    currentIcon.Image.Dispose();
                    currentIcon.Image = SYS_Display.imageResource("PIC_CONFIG_Indicator_Fan2Off");
                    currentIcon.Visible = true;
                    break;

                case FAN_CONTROL_TYPE.STATE_on:
                    currentIcon.Image.Dispose();
                    currentIcon.Image = SYS_Display.imageResource("PIC_CONFIG_Indicator_Fan2On");
                    currentIcon.Visible = true;
                    break;

                case FAN_CONTROL_TYPE.STATE_auto:
                    currentIcon.Image.Dispose();
                    currentIcon.Image = SYS_Display.imageResource("PIC_CONFIG_Indicator_Fan2Auto");
                    currentIcon.Visible = true;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Picks the speed-control indicator from SYS_Config.SpeedControl, with engine and road
        /// each swapping in their own image. Unlike the fan updaters, visibility is set after the
        /// switch. An unlisted value therefore still shows the icon with whatever image it already
        /// had, which after create is the road indicator.
        /// </summary>
        public void update_SpeedControlStatus() 
        {
            PictureBox currentIcon = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Icon_SpeedControlStatus"]];
            switch (SYS_Config.SpeedControl)
            {
                case SPEED_CONTROL_TYPE.engine:
                    currentIcon.Image.Dispose();
                    currentIcon.Image = SYS_Display.imageResource("PIC_CONFIG_Indicator_SpeedControlEngine");
                    break;

                case SPEED_CONTROL_TYPE.road:
                    currentIcon.Image.Dispose();
                    currentIcon.Image = SYS_Display.imageResource("PIC_CONFIG_Indicator_SpeedControlRoad");
                    break;

                default:
                    break;
            }
            currentIcon.Visible = true;
        }

        /// <summary>
        /// Rebuilds the whole screen from the controls made in create. The steps run in a fixed
        /// order: clear the form, set enable states, add controls in controlMatrix order, refresh
        /// the status icons (which find controls by that order), reset the button images, then
        /// place the cursor. It must run before redraw or moveCursor, since it sets currentButton
        /// and oldButton.
        /// </summary>
        public override void draw() 
        {
            MainForm mainForm = DSP.mainForm;

			// Menu Background 
			mainForm.Controls.Clear();

            // Returns Snap to its UP image each time the screen is drawn, so any other image it
            // was left showing does not carry over.
            if ((pictureBox_Snap != null) && (pictureBox_Snap.Image != null))
            {
                pictureBox_Snap.Image.Dispose();
                pictureBox_Snap.Image = SYS_Display.imageResource("PIC_BUTTON_Snap_UP");
            }

            // Only the full feature level enables the change buttons, and SpeedControlChange also
            // needs working units other than rpm. For example, full features with rpm units leaves
            // SpeedControlChange disabled while both fan buttons are enabled. createDictionaries
            // reads the same setting, but only on its first call.
            if (SYS_Config.FeatureLevel == SYS_Config.FeatureLevel_ALL)
            {
		        // Speed Control Change
                if (SYS_Data.DState.PIT_ControllerSpeed.WorkingUnits != UNITS_TYPE.rpm)
                    pictureBox_SpeedControlChange.Enabled = true;
                else
                    pictureBox_SpeedControlChange.Enabled = false;

                // Fan Mode Change
                pictureBox_FanChange1.Enabled = true;
                pictureBox_FanChange2.Enabled = true;
            }

            else
            {
                // Speed Control Change
                pictureBox_SpeedControlChange.Enabled = false;

                // Fan Mode Change
                pictureBox_FanChange1.Enabled = false;
                // Below the full feature level, all three change buttons are disabled; the
                // navigation map built in createDictionaries then also keeps Left on the
                // navigation column.
                pictureBox_FanChange2.Enabled = false;
            }

            // Add Menu Items Back into Menu Screen
            mainForm.Controls.Add(pictureBox_SpeedControlStatus);
            // The add order is the index contract. SpeedControlStatus, added just above, is index
            // 0, and each following Add takes the next index up to the background at 14, matching
            // controlMatrix. Reordering these lines without renumbering controlMatrix would point
            // every lookup at the wrong control.
            mainForm.Controls.Add(pictureBox_SpeedControlChange);
            mainForm.Controls.Add(pictureBox_FanStatus1);
            mainForm.Controls.Add(pictureBox_FanChange1);
            mainForm.Controls.Add(pictureBox_FanStatus2);
            mainForm.Controls.Add(pictureBox_FanChange2);
            mainForm.Controls.Add(pictureBox_NavSetup01);
            mainForm.Controls.Add(pictureBox_NavSetup02);
            mainForm.Controls.Add(pictureBox_NavSetup03);
            mainForm.Controls.Add(pictureBox_NavSetupExit);
            mainForm.Controls.Add(pictureBox_Back);
            mainForm.Controls.Add(pictureBox_Snap);
            mainForm.Controls.Add(label_Speed);
            mainForm.Controls.Add(label_SpeedUnits);
            // Added last, so it gets index 14 and, because WinForms draws earlier-added controls
            // in front, it is drawn behind everything else.
            mainForm.Controls.Add(pictureBox_Background);

			// Restore Current Menu Items
            update_SpeedControlStatus();
            // These updaters run after the Adds because they find their icons by index in
            // mainForm.Controls. The fan updaters receive the stored modes from SYS_Config, while
            // the speed updater reads SYS_Config itself.
            update_FanStatus1(SYS_Config.FanMode1);
            update_FanStatus2(SYS_Config.FanMode2);

            // Disengage all Navbutton Indicators
            if (pictureBox_SpeedControlChange.Image != null)
                pictureBox_SpeedControlChange.Image.Dispose();
            // Every change button starts with its OFF image; the cursor starts on the navigation
            // column, so none of them is highlighted.
            pictureBox_SpeedControlChange.Image  = SYS_Display.imageResource("PIC_BUTTON_Setup01_SpeedControlChange_OFF");

            if (pictureBox_FanChange1.Image != null)
                pictureBox_FanChange1.Image.Dispose();
            pictureBox_FanChange1.Image  = SYS_Display.imageResource("PIC_BUTTON_Setup01_FanChange1_OFF");

            if (pictureBox_FanChange2.Image != null)
                pictureBox_FanChange2.Image.Dispose();
            pictureBox_FanChange2.Image  = SYS_Display.imageResource("PIC_BUTTON_Setup01_FanChange2_OFF");

            // Nav Selectors
            if (pictureBox_NavSetup01.Image != null)
                pictureBox_NavSetup01.Image.Dispose();
            // NavSetup01 is set to UP, matching the cursor placed on it below, while the other
            // three navigation buttons are set to OFF.
            pictureBox_NavSetup01.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup01_UP");

            if (pictureBox_NavSetup02.Image != null)
                pictureBox_NavSetup02.Image.Dispose();
            pictureBox_NavSetup02.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup02_OFF");

            if (pictureBox_NavSetup03.Image != null)
                pictureBox_NavSetup03.Image.Dispose();
            pictureBox_NavSetup03.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup03_OFF");

            if (pictureBox_NavSetupExit.Image != null)
                pictureBox_NavSetupExit.Image.Dispose();
            pictureBox_NavSetupExit.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavExit_OFF");

			// Initialize cursor on the first Nav Selector
			currentButton = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Button_NavSetup01"]];
			// Both cursor fields point at NavSetup01, so the first moveCursor after draw treats it
			// as the button being left. The requested mode is then set to noLoad on every draw,
			// replacing whatever mode was stored there before.
			oldButton = currentButton;

			// This will use NO LOAD on the Command Socket
			SYS_Data.CMS.requestedMode.Mode = UNITS_Mode.noLoad;
		} // END OF: override void draw()


		/// <summary>
		/// Builds all fifteen controls once, with fixed sizes and positions on the 480x640 screen,
		/// then calls createDictionaries. The status icons start hidden until draw's updaters
		/// choose their images. The nine buttons get MouseDown wired to the event object's
		/// MouseClick; the icons, labels and background get no handler. Each control's Name is its
		/// key in controlMatrix and, with a suffix, in imageMatrix, so renaming a control means
		/// changing the tables too.
		/// </summary>
		public override void create() 
        {
            // Speed Control Status
            pictureBox_SpeedControlStatus     		        = new PictureBox();
            // Starts with the road image and hidden; update_SpeedControlStatus in draw sets the
            // image and shows it.
            pictureBox_SpeedControlStatus.Name              = "Icon_SpeedControlStatus";
            pictureBox_SpeedControlStatus.Image             = SYS_Display.imageResource("PIC_CONFIG_Indicator_SpeedControlRoad");
            pictureBox_SpeedControlStatus.Size              = new Size(140, 66);
            pictureBox_SpeedControlStatus.Location          = new Point(56, 82);
            pictureBox_SpeedControlStatus.Text              = "Stretch"; 
            pictureBox_SpeedControlStatus.SizeMode          = PictureBoxSizeMode.StretchImage;
            pictureBox_SpeedControlStatus.Visible           = false;
            
            // Speed Control Change
            pictureBox_SpeedControlChange     		        = new PictureBox();
            pictureBox_SpeedControlChange.Name              = "Button_SpeedControlChange";
            pictureBox_SpeedControlChange.Image             = SYS_Display.imageResource("PIC_BUTTON_Setup01_SpeedControlChange_OFF");
            pictureBox_SpeedControlChange.Size              = new Size(124, 66);
            pictureBox_SpeedControlChange.Location          = new Point(204, 82);
            pictureBox_SpeedControlChange.Text              = "Stretch"; 
            pictureBox_SpeedControlChange.SizeMode          = PictureBoxSizeMode.StretchImage;
            pictureBox_SpeedControlChange.Visible           = true;
		    pictureBox_SpeedControlChange.MouseDown        += new MouseEventHandler(((EVENT_Config_Setup01)events).MouseClick);

            // Fan1 Status
            pictureBox_FanStatus1     					    = new PictureBox();
            // Hidden with the Fan1Off image until update_FanStatus1, called from draw, shows the
            // configured mode.
            pictureBox_FanStatus1.Name            			= "Icon_FanStatus1";
            pictureBox_FanStatus1.Image           			= SYS_Display.imageResource("PIC_CONFIG_Indicator_Fan1Off");
            pictureBox_FanStatus1.Size             		    = new Size(140, 126);
            pictureBox_FanStatus1.Location        			= new Point(56, 208);
            pictureBox_FanStatus1.Text          			= "Stretch"; 
            pictureBox_FanStatus1.SizeMode      			= PictureBoxSizeMode.StretchImage;
            pictureBox_FanStatus1.Visible           		= false;

            // Fan1 Change
            pictureBox_FanChange1     				        = new PictureBox();
            pictureBox_FanChange1.Name            			= "Button_FanChange1";
            pictureBox_FanChange1.Image           			= SYS_Display.imageResource("PIC_BUTTON_Setup01_FanChange1_OFF");
            pictureBox_FanChange1.Size             		    = new Size(124, 66);
            pictureBox_FanChange1.Location        			= new Point(204, 208);
            pictureBox_FanChange1.Text          			= "Stretch"; 
            pictureBox_FanChange1.SizeMode      			= PictureBoxSizeMode.StretchImage;
            pictureBox_FanChange1.Visible           		= true;
		    pictureBox_FanChange1.MouseDown 				+= new MouseEventHandler(((EVENT_Config_Setup01)events).MouseClick);

            // Fan2 Status
            pictureBox_FanStatus2     					    = new PictureBox();
            // Hidden with the Fan2Off image until update_FanStatus2, called from draw, shows the
            // configured mode.
            pictureBox_FanStatus2.Name            			= "Icon_FanStatus2";
            pictureBox_FanStatus2.Image           			= SYS_Display.imageResource("PIC_CONFIG_Indicator_Fan2Off");
            pictureBox_FanStatus2.Size             		    = new Size(140, 126);
            pictureBox_FanStatus2.Location        			= new Point(56, 384);
            pictureBox_FanStatus2.Text          			= "Stretch"; 
            pictureBox_FanStatus2.SizeMode      			= PictureBoxSizeMode.StretchImage;
            pictureBox_FanStatus2.Visible           		= false;

            // Fan2 Change
            pictureBox_FanChange2     				        = new PictureBox();
            pictureBox_FanChange2.Name            			= "Button_FanChange2";
            pictureBox_FanChange2.Image           			= SYS_Display.imageResource("PIC_BUTTON_Setup01_FanChange2_OFF");
            pictureBox_FanChange2.Size             		    = new Size(124, 66);
            pictureBox_FanChange2.Location        			= new Point(204, 384);
            pictureBox_FanChange2.Text          			= "Stretch"; 
            pictureBox_FanChange2.SizeMode      			= PictureBoxSizeMode.StretchImage;
            pictureBox_FanChange2.Visible           		= true;
		    pictureBox_FanChange2.MouseDown 				+= new MouseEventHandler(((EVENT_Config_Setup01)events).MouseClick);

            // NavSetup01
            pictureBox_NavSetup01     					    = new PictureBox();
            pictureBox_NavSetup01.Name            			= "Button_NavSetup01";
            // Created with the OFF image; draw switches it to UP each time the screen is shown.
            pictureBox_NavSetup01.Image           			= SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup01_OFF");
            pictureBox_NavSetup01.Size             		    = new Size(128, 62);
            pictureBox_NavSetup01.Location        			= new Point(352, 40);
            pictureBox_NavSetup01.Text          			= "Stretch"; 
            pictureBox_NavSetup01.SizeMode      			= PictureBoxSizeMode.StretchImage;
            pictureBox_NavSetup01.Visible       			= true;
		    pictureBox_NavSetup01.MouseDown     		    += new MouseEventHandler(((EVENT_Config_Setup01)events).MouseClick);

            // NavSetup02
            pictureBox_NavSetup02     					    = new PictureBox();
            pictureBox_NavSetup02.Name            			= "Button_NavSetup02";
            pictureBox_NavSetup02.Image           			= SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup02_OFF");
            pictureBox_NavSetup02.Size             		    = new Size(128, 62);
            pictureBox_NavSetup02.Location        			= new Point(352, 140);
            pictureBox_NavSetup02.Text          			= "Stretch"; 
            pictureBox_NavSetup02.SizeMode      			= PictureBoxSizeMode.StretchImage;
            pictureBox_NavSetup02.Visible           		= true;
		    pictureBox_NavSetup02.MouseDown 				+= new MouseEventHandler(((EVENT_Config_Setup01)events).MouseClick);

            // NavSetup03
            pictureBox_NavSetup03     					    = new PictureBox();
            pictureBox_NavSetup03.Name            			= "Button_NavSetup03";
            pictureBox_NavSetup03.Image           			= SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup03_OFF");
            pictureBox_NavSetup03.Size             		    = new Size(128, 62);
            pictureBox_NavSetup03.Location        			= new Point(352, 240);
            pictureBox_NavSetup03.Text          			= "Stretch"; 
            pictureBox_NavSetup03.SizeMode      			= PictureBoxSizeMode.StretchImage;
            pictureBox_NavSetup03.Visible           		= true;
		    pictureBox_NavSetup03.MouseDown 				+= new MouseEventHandler(((EVENT_Config_Setup01)events).MouseClick);

            // NavExit
            pictureBox_NavSetupExit     				    = new PictureBox();
            // Named Button_NavExit rather than after the field, because that is the key both
            // controlMatrix and imageMatrix use for this control.
            pictureBox_NavSetupExit.Name            		= "Button_NavExit";
            pictureBox_NavSetupExit.Image           		= SYS_Display.imageResource("PIC_BUTTON_Config_NavExit_OFF");
            pictureBox_NavSetupExit.Size             		= new Size(128, 62);
            pictureBox_NavSetupExit.Location        		= new Point(352, 340);
            pictureBox_NavSetupExit.Text          			= "Stretch"; 
            pictureBox_NavSetupExit.SizeMode      			= PictureBoxSizeMode.StretchImage;
            pictureBox_NavSetupExit.Visible           		= true;
		    pictureBox_NavSetupExit.MouseDown 			    += new MouseEventHandler(((EVENT_Config_Setup01)events).MouseClick);

            // Back Button
            pictureBox_Back       						    = new PictureBox();
            pictureBox_Back.Name                			    = "Button_Back";
            // Back has no imageMatrix entry, so moveCursor cannot handle it; redraw updates it
            // through setBackButton instead.
            pictureBox_Back.Image               			= SYS_Display.imageResource("PIC_BUTTON_Back_UP_Comms");
            pictureBox_Back.Size               			    = new Size(124, 114);
            pictureBox_Back.Location           			    = new Point(0, 526);
            pictureBox_Back.Text               			    = "Stretch";
            pictureBox_Back.SizeMode           			    = PictureBoxSizeMode.StretchImage;
            pictureBox_Back.Visible             			= true;
		    pictureBox_Back.MouseDown 				        += new MouseEventHandler(((EVENT_Config_Setup01)events).MouseClick);

            // Snap Button
            pictureBox_Snap       					        = new PictureBox();
            pictureBox_Snap.Name                		        = "Button_Snap";
            // Snap's image is handled by setButtonState with SnapStateTimer in redraw and reset to
            // UP in draw; it also has no imageMatrix entry.
            pictureBox_Snap.Image               			= SYS_Display.imageResource("PIC_BUTTON_Snap_UP");
            pictureBox_Snap.Size               			    = new Size(152, 36);
            pictureBox_Snap.Location           			    = new Point(328, 560);
            pictureBox_Snap.Text               			    = "Stretch";
            pictureBox_Snap.SizeMode           			    = PictureBoxSizeMode.StretchImage;
            pictureBox_Snap.Visible             			= true;
            pictureBox_Snap.MouseDown          			    += new MouseEventHandler(((EVENT_Config_Setup01)events).MouseClick);

            // Speed Control label
            label_Speed         							= new Label();
            label_Speed.Name                     			= "Label_Speed";
            // Text is taken from the controller speed at creation and refreshed only by redraw;
            // draw leaves both labels' text as it is.
            label_Speed.Text                         		= SYS_Data.DState.PIT_ControllerSpeed.ToString();
            label_Speed.Size               			        = new Size(120, 32);
            label_Speed.Location            	            = new Point(146, 608);
            label_Speed.TextAlign                           = System.Drawing.ContentAlignment.TopRight;
            label_Speed.Font                                = new Font("Courier New", 12, FontStyle.Regular);
            label_Speed.BackColor                           = Color.Black;
            label_Speed.ForeColor                           = Color.White;
            
            // Speed Control Units label
            label_SpeedUnits         						= new Label();
            label_SpeedUnits.Name                    		= "Label_SpeedUnits";
            label_SpeedUnits.Text                        	= "[" + SYS_Data.DState.PIT_ControllerSpeed.GetUnitString() + "]";
            label_SpeedUnits.Size               			= new Size(120, 38);
            label_SpeedUnits.Location            	        = new Point(346, 596);
            label_SpeedUnits.TextAlign                      = System.Drawing.ContentAlignment.TopCenter;
            label_SpeedUnits.Font                           = new Font("FFX Rounded Light", 13, FontStyle.Regular);
            label_SpeedUnits.BackColor                      = Color.Black;
            label_SpeedUnits.ForeColor                      = Color.LightGray;

			// Background Image
            pictureBox_Background     					    = new PictureBox();
            // This Name is the controlMatrix key for index 14, the last control draw adds.
            pictureBox_Background.Name          			= "PIC_Config_Setup01";
            pictureBox_Background.Image         			= SYS_Display.imageResource("PIC_BACKGND_Config_Setup01");
            pictureBox_Background.Size               		= new Size(480, 640);
            pictureBox_Background.Location           		= new Point(0, 0);
            pictureBox_Background.Text          			= "Stretch";
            pictureBox_Background.SizeMode      			= PictureBoxSizeMode.StretchImage;

			// Create the Dictionaries
			createDictionaries();
		} // END OF: override void create()

		/// <summary>
		/// Fills controlMatrix and imageMatrix only while each is still null, so both tables are
		/// built once and later calls keep them. The feature level seen on that first call fixes
		/// the navigation map for the rest of the menu's life. Dictionary.Add throws on a repeated
		/// key, so each name may appear only once per table.
		/// </summary>
		public void createDictionaries() 
        {
            // Control Matrix
            if (this.controlMatrix == null)
            {
                // Entries 0 to 14 give each control's position in mainForm.Controls, in the order
                // draw adds them.
                this.controlMatrix = new Dictionary<string, int>();
                this.controlMatrix.Clear();
                this.controlMatrix.Add("Icon_SpeedControlStatus"                       ,0                );
                this.controlMatrix.Add("Button_SpeedControlChange"                     ,1                );
                this.controlMatrix.Add("Icon_FanStatus1"                               ,2                );
                this.controlMatrix.Add("Button_FanChange1"                             ,3                );
                this.controlMatrix.Add("Icon_FanStatus2"                               ,4                );
                this.controlMatrix.Add("Button_FanChange2"                             ,5                );
                this.controlMatrix.Add("Button_NavSetup01"                             ,6                );
                this.controlMatrix.Add("Button_NavSetup02"                             ,7                );
                this.controlMatrix.Add("Button_NavSetup03"                             ,8                );
                this.controlMatrix.Add("Button_NavExit"                                ,9                );
                this.controlMatrix.Add("Button_Back"                                   ,10                );
                this.controlMatrix.Add("Button_Snap"                                   ,11               );
                this.controlMatrix.Add("Label_Speed"                                   ,12               );
                this.controlMatrix.Add("Label_SpeedUnits"                              ,13               );
                this.controlMatrix.Add("PIC_Config_Setup01"                            ,14                );
                
                // Each neighbour entry is a button name plus Up, Right, Down or Left, and it gives
                // the controlMatrix index of the control in that direction. The three change
                // buttons form a column of 1, 3 and 5 where Up and Down wrap. For example,
                // SpeedControlChange Up gives 5 and Down gives 3. Left on each change button maps
                // to itself, and Right jumps to NavSetup01 at 6.
                this.controlMatrix.Add("Button_SpeedControlChangeUp"                   ,5                );
                this.controlMatrix.Add("Button_SpeedControlChangeRight"                ,6                );
                this.controlMatrix.Add("Button_SpeedControlChangeDown"                 ,3                );
                this.controlMatrix.Add("Button_SpeedControlChangeLeft"                 ,1                );

                this.controlMatrix.Add("Button_FanChange1Up"                           ,1                );
                this.controlMatrix.Add("Button_FanChange1Right"                        ,6                );
                this.controlMatrix.Add("Button_FanChange1Down"                         ,5                );
                this.controlMatrix.Add("Button_FanChange1Left"                         ,3                );

                this.controlMatrix.Add("Button_FanChange2Up"                           ,3                );
                this.controlMatrix.Add("Button_FanChange2Right"                        ,6                );
                this.controlMatrix.Add("Button_FanChange2Down"                         ,1                );
                this.controlMatrix.Add("Button_FanChange2Left"                         ,5                );
                
                // The navigation column of 6, 7, 8 and 9 wraps the same way: NavSetup01 Up is
                // NavExit at 9, and NavExit Down is 6. Right on every navigation button maps to
                // itself. With full features, Left from any navigation button goes to
                // SpeedControlChange at 1.
                if (SYS_Config.FeatureLevel == SYS_Config.FeatureLevel_ALL)
                {
                    this.controlMatrix.Add("Button_NavSetup01Up"                           ,9                );
                    this.controlMatrix.Add("Button_NavSetup01Right"                        ,6                );
                    this.controlMatrix.Add("Button_NavSetup01Down"                         ,7                );
                    this.controlMatrix.Add("Button_NavSetup01Left"                         ,1                );

                    this.controlMatrix.Add("Button_NavSetup02Up"                           ,6                );
                    this.controlMatrix.Add("Button_NavSetup02Right"                        ,7                );
                    this.controlMatrix.Add("Button_NavSetup02Down"                         ,8                );
                    this.controlMatrix.Add("Button_NavSetup02Left"                         ,1                );

                    this.controlMatrix.Add("Button_NavSetup03Up"                           ,7                );
                    this.controlMatrix.Add("Button_NavSetup03Right"                        ,8                );
                    this.controlMatrix.Add("Button_NavSetup03Down"                         ,9                );
                    this.controlMatrix.Add("Button_NavSetup03Left"                         ,1                );

                    this.controlMatrix.Add("Button_NavExitUp"                              ,8                );
                    this.controlMatrix.Add("Button_NavExitRight"                           ,9                );
                    this.controlMatrix.Add("Button_NavExitDown"                            ,6                );
                    this.controlMatrix.Add("Button_NavExitLeft"                            ,1                );
                }
                else
                {
                    // Up, Down and Right match the full-feature branch; only Left differs,
                    // pointing each navigation button back at itself, as draw disables the change
                    // buttons in this case.
                    this.controlMatrix.Add("Button_NavSetup01Up"                           ,9                );
                    this.controlMatrix.Add("Button_NavSetup01Right"                        ,6                );
                    this.controlMatrix.Add("Button_NavSetup01Down"                         ,7                );
                    this.controlMatrix.Add("Button_NavSetup01Left"                         ,6                );

                    this.controlMatrix.Add("Button_NavSetup02Up"                           ,6                );
                    this.controlMatrix.Add("Button_NavSetup02Right"                        ,7                );
                    this.controlMatrix.Add("Button_NavSetup02Down"                         ,8                );
                    this.controlMatrix.Add("Button_NavSetup02Left"                         ,7                );

                    this.controlMatrix.Add("Button_NavSetup03Up"                           ,7                );
                    this.controlMatrix.Add("Button_NavSetup03Right"                        ,8                );
                    this.controlMatrix.Add("Button_NavSetup03Down"                         ,9                );
                    this.controlMatrix.Add("Button_NavSetup03Left"                         ,8                );

                    this.controlMatrix.Add("Button_NavExitUp"                              ,8                );
                    this.controlMatrix.Add("Button_NavExitRight"                           ,9                );
                    this.controlMatrix.Add("Button_NavExitDown"                            ,6                );
                    this.controlMatrix.Add("Button_NavExitLeft"                            ,9                );
                }
            }

			// imageMatrix gives each of the seven selectable buttons the resource names for its
			// Up, Off and Down images; moveCursor builds the keys from the control Name plus Up or
			// Off.
			if (this.imageMatrix == null) 
			{
				this.imageMatrix = new Dictionary<string, string>();
				this.imageMatrix.Clear();
                this.imageMatrix.Add("Button_SpeedControlChangeUp"                     , "PIC_BUTTON_Setup01_SpeedControlChange_UP");
                this.imageMatrix.Add("Button_SpeedControlChangeOff"                    , "PIC_BUTTON_Setup01_SpeedControlChange_OFF");
                this.imageMatrix.Add("Button_SpeedControlChangeDown"                   , "PIC_BUTTON_Setup01_SpeedControlChange_DOWN");

                this.imageMatrix.Add("Button_FanChange1Up"                             , "PIC_BUTTON_Setup01_FanChange1_UP");
                this.imageMatrix.Add("Button_FanChange1Off"                            , "PIC_BUTTON_Setup01_FanChange1_OFF");
                this.imageMatrix.Add("Button_FanChange1Down"                           , "PIC_BUTTON_Setup01_FanChange1_DOWN");

                this.imageMatrix.Add("Button_FanChange2Up"                             , "PIC_BUTTON_Setup01_FanChange2_UP");
                this.imageMatrix.Add("Button_FanChange2Off"                            , "PIC_BUTTON_Setup01_FanChange2_OFF");
                this.imageMatrix.Add("Button_FanChange2Down"                           , "PIC_BUTTON_Setup01_FanChange2_DOWN");

                // The navigation buttons use the shared Config navigation images instead of
                // Setup01-specific ones; only NavSetup01's Up image is also set directly in draw.
                this.imageMatrix.Add("Button_NavSetup01Up"                             , "PIC_BUTTON_Config_NavSetup01_UP");
                this.imageMatrix.Add("Button_NavSetup01Off"                            , "PIC_BUTTON_Config_NavSetup01_OFF");
                this.imageMatrix.Add("Button_NavSetup01Down"                           , "PIC_BUTTON_Config_NavSetup01_DOWN");

                this.imageMatrix.Add("Button_NavSetup02Up"                             , "PIC_BUTTON_Config_NavSetup02_UP");
                this.imageMatrix.Add("Button_NavSetup02Off"                            , "PIC_BUTTON_Config_NavSetup02_OFF");
                this.imageMatrix.Add("Button_NavSetup02Down"                           , "PIC_BUTTON_Config_NavSetup02_DOWN");

                this.imageMatrix.Add("Button_NavSetup03Up"                             , "PIC_BUTTON_Config_NavSetup03_UP");
                this.imageMatrix.Add("Button_NavSetup03Off"                            , "PIC_BUTTON_Config_NavSetup03_OFF");
                this.imageMatrix.Add("Button_NavSetup03Down"                           , "PIC_BUTTON_Config_NavSetup03_DOWN");

                this.imageMatrix.Add("Button_NavExitUp"                                , "PIC_BUTTON_Config_NavExit_UP");
                this.imageMatrix.Add("Button_NavExitOff"                               , "PIC_BUTTON_Config_NavExit_OFF");
                this.imageMatrix.Add("Button_NavExitDown"                              , "PIC_BUTTON_Config_NavExit_DOWN");
			}
		} // END OF: void createDictionaries()

	}
}
