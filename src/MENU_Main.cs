/*
 * Builds and runs the main home screen: a fixed layout of image buttons, a battery icon, two speed
 * labels and a background on a 480 by 640 form. The constructor wires an EVENT_Main handler set
 * and calls create, which makes every control once and fills the name-to-index and name-to-image
 * dictionaries. draw then puts these controls onto DSP.mainForm in the index order those
 * dictionaries expect. Each redraw call updates the Snap button, advances a battery icon animation
 * kept in two static counters, and refreshes the speed labels. moveCursor repaints the focus
 * change between oldButton and currentButton and records the selection so the next draw restores
 * it.
 */
namespace CommandModule
{
   using System.Collections.Generic;
   using System.Drawing;
   using System.Windows.Forms;
   using Microsoft.WindowsMobile;
   using Microsoft.WindowsMobile.Status;
   /// <summary>
   /// Main menu screen built on MENU_Base. It relies on the DSP, events, controlMatrix and
   /// imageMatrix members, which are not declared in this class.
   /// </summary>
   internal class MENU_Main:MENU_Base
   {


      #region Properties

      /// <summary>
      /// Control fields are created once in create and re-added to the form on every draw, so they
      /// keep their images and handlers across visits to this screen.
      /// </summary>
      PictureBox pictureBox_Brake;
      PictureBox pictureBox_Advanced_Home;
      PictureBox pictureBox_Load;
      PictureBox pictureBox_Handsfree;
      PictureBox pictureBox_Speed;
      PictureBox pictureBox_Basic_Home;
      PictureBox pictureBox_SetBed;
      PictureBox pictureBox_Menu;
      PictureBox pictureBox_Snap;
      PictureBox pictureBox_Battery;
      PictureBox pictureBox_Help;
      Label label_Speed;
      Label label_SpeedUnits;
      PictureBox pictureBox_Background;

      /// <summary>
      /// The previously highlighted button; moveCursor paints it back to its Up image before
      /// highlighting currentButton.
      /// </summary>
      public PictureBox oldButton;
      /// <summary>
      /// The newly selected button, which must already be set when moveCursor runs; moveCursor
      /// paints it with its Down image and gives it focus.
      /// </summary>
      public PictureBox currentButton;
      /// <summary>
      /// Name of the last selected button. moveCursor writes it and draw reads it through
      /// controlMatrix to reselect that button, so the first draw starts on Brake.
      /// </summary>
      public string lastButtonPressed = "Button_Brake";

      /// <summary>
      /// Static tick counter shared by all MENU_Main instances. It drives the charging animation (1
      /// to 17) and the low-battery blink (1 to 5). While a known battery level is shown it just
      /// keeps counting and, being a byte, wraps back to 0 after 255 in default unchecked
      /// arithmetic.
      /// </summary>
      private static byte chargingStateCounter;
      /// <summary>
      /// Number of warning beeps played since the last reset. redraw caps it at 10, and it returns
      /// to 0 whenever a known battery level is shown or draw runs.
      /// </summary>
      private static byte chargingStateBeepCounter;

      #endregion






      /// <summary>
      /// Stores the display and builds the event handlers before create, because create casts
      /// events to EVENT_Main to attach its MouseDown handlers.
      /// </summary>
      public MENU_Main(SYS_Display DSP)
      {
         this.DSP = DSP;
         events = new EVENT_Main(DSP);
         create();
      }

      /// <summary>
      /// Refreshes the dynamic parts of the screen draw has already built. It finds controls on
      /// DSP.mainForm through controlMatrix, so it assumes draw placed them at the indices listed
      /// in createDictionaries.
      /// </summary>
      public override void redraw()
      {
         // Picks the Snap button's DOWN or UP image through setButtonState and the shared
         // SnapStateTimer.
         setButtonState(ref MENU_Base.SnapStateTimer, "Button_Snap", "PIC_BUTTON_Snap_DOWN", "PIC_BUTTON_Snap_UP");

         //set battery
         PictureBox pictureBox_Battery = (PictureBox)(DSP.mainForm.Controls[controlMatrix["Icon_Battery"]]);

         // Charging plays a four-frame fill animation. Frames change at counts 1, 5, 9 and 13, and
         // count 17 sets the counter to 0 so the next call is 1 again. That makes a 17-call cycle
         // in which the last frame stays up for five calls.
         if (SystemState.PowerBatteryState == BatteryState.Charging)
         {
            // Example: arriving from battery with the counter at 3, this call makes it 4. No case
            // matches 4, so the current image stays until count 5 shows frame 2.
            chargingStateCounter++;
            if (chargingStateCounter > 17) chargingStateCounter = 1;    // the count kept running on battery: start the animation
            // Comms state only chooses between the NoComms and Comms image sets; frame timing is
            // identical in both.
            if (COM_Comms.instance().CommsLost)
            {
               switch (chargingStateCounter)
               {
                  // Each frame change disposes the old bitmap before loading the next, so repeated
                  // redraws do not accumulate image resources.
                  case 1:
                     pictureBox_Battery.Image.Dispose();
                     pictureBox_Battery.Image = SYS_Display.imageResource("PIC_BATTERY_Charge1_GreenNoComms");
                     break;
                  case 5:
                     pictureBox_Battery.Image.Dispose();
                     pictureBox_Battery.Image = SYS_Display.imageResource("PIC_BATTERY_Charge2_GreenNoComms");
                     break;
                  case 9:
                     pictureBox_Battery.Image.Dispose();
                     pictureBox_Battery.Image = SYS_Display.imageResource("PIC_BATTERY_Charge3_GreenNoComms");
                     break;
                  case 13:
                     pictureBox_Battery.Image.Dispose();
                     pictureBox_Battery.Image = SYS_Display.imageResource("PIC_BATTERY_State4_GreenNoComms");
                     break;
                  case 17:
                     // Reset to 0 rather than 1 so the next call's increment lands on 1 and shows
                     // the first frame.
                     chargingStateCounter = 0;
                     break;
               }
            }
            else
            {
               switch (chargingStateCounter)
               {
                  case 1:
                     pictureBox_Battery.Image.Dispose();
                     pictureBox_Battery.Image = SYS_Display.imageResource("PIC_BATTERY_Charge1_GreenComms");
                     break;
                  case 5:
                     pictureBox_Battery.Image.Dispose();
                     pictureBox_Battery.Image = SYS_Display.imageResource("PIC_BATTERY_Charge2_GreenComms");
                     break;
                  case 9:
                     pictureBox_Battery.Image.Dispose();
                     pictureBox_Battery.Image = SYS_Display.imageResource("PIC_BATTERY_Charge3_GreenComms");
                     break;
                  case 13:
                     pictureBox_Battery.Image.Dispose();
                     pictureBox_Battery.Image = SYS_Display.imageResource("PIC_BATTERY_State4_GreenComms");
                     break;
                  case 17:
                     chargingStateCounter = 0;
                     break;
               }
            }
         }
         else
         {
            // On battery the counter keeps running, but only the default level case below reads
            // it, as a 5-call blink.
            chargingStateCounter++;
            if (COM_Comms.instance().CommsLost)
            {
               // Each named level gets its own fixed image and resets the beep count, so a later
               // drop into the default case can beep again.
               switch (SystemState.PowerBatteryStrength)
               {
                  case BatteryLevel.Low:
                     pictureBox_Battery.Image.Dispose();
                     pictureBox_Battery.Image = SYS_Display.imageResource("PIC_BATTERY_State1_RedNoComms");
                     chargingStateBeepCounter = 0;
                     break;
                  case BatteryLevel.Medium:
                     pictureBox_Battery.Image.Dispose();
                     pictureBox_Battery.Image = SYS_Display.imageResource("PIC_BATTERY_State2_OrangeNoComms");
                     chargingStateBeepCounter = 0;
                     break;
                  case BatteryLevel.High:
                     pictureBox_Battery.Image.Dispose();
                     pictureBox_Battery.Image = SYS_Display.imageResource("PIC_BATTERY_State3_YellowNoComms");
                     chargingStateBeepCounter = 0;
                     break;
                  case BatteryLevel.VeryHigh:
                     pictureBox_Battery.Image.Dispose();
                     pictureBox_Battery.Image = SYS_Display.imageResource("PIC_BATTERY_State4_GreenNoComms");
                     chargingStateBeepCounter = 0;
                     break;
                  default:
                     // The default level blinks. Counts 1 to 2 show the empty icon, 3 to 4 the red
                     // one, and 5 resets to 0, leaving red on screen for that call. Example: a
                     // counter of 200 left from known levels becomes 201, fails both tests and
                     // resets, so the blink starts cleanly on the next call.
                     if (chargingStateCounter <= 2)
                     {
                        pictureBox_Battery.Image.Dispose();
                        pictureBox_Battery.Image = SYS_Display.imageResource("PIC_BATTERY_State0_NoneNoComms");
                     }
                     else if (chargingStateCounter <= 4)
                     {
                        pictureBox_Battery.Image.Dispose();
                        pictureBox_Battery.Image = SYS_Display.imageResource("PIC_BATTERY_State1_RedNoComms");
                     }
                     else
                     {
                        chargingStateCounter = 0;
                     }
                     break;
               }
            }
            else
            {
               // Same level mapping using the Comms image set; only this branch's default case
               // also beeps.
               switch (SystemState.PowerBatteryStrength)
               {
                  case BatteryLevel.Low:
                     pictureBox_Battery.Image.Dispose();
                     pictureBox_Battery.Image = SYS_Display.imageResource("PIC_BATTERY_State1_RedComms");
                     chargingStateBeepCounter = 0;
                     break;
                  case BatteryLevel.Medium:
                     pictureBox_Battery.Image.Dispose();
                     pictureBox_Battery.Image = SYS_Display.imageResource("PIC_BATTERY_State2_OrangeComms");
                     chargingStateBeepCounter = 0;
                     break;
                  case BatteryLevel.High:
                     pictureBox_Battery.Image.Dispose();
                     pictureBox_Battery.Image = SYS_Display.imageResource("PIC_BATTERY_State3_YellowComms");
                     chargingStateBeepCounter = 0;
                     break;
                  case BatteryLevel.VeryHigh:
                     pictureBox_Battery.Image.Dispose();
                     pictureBox_Battery.Image = SYS_Display.imageResource("PIC_BATTERY_State4_GreenComms");
                     chargingStateBeepCounter = 0;
                     break;
                  default:
                     if (chargingStateCounter <= 2)
                     {
                        pictureBox_Battery.Image.Dispose();
                        pictureBox_Battery.Image = SYS_Display.imageResource("PIC_BATTERY_State0_NoneComms");
                     }
                     else if (chargingStateCounter <= 4)
                     {
                        pictureBox_Battery.Image.Dispose();
                        pictureBox_Battery.Image = SYS_Display.imageResource("PIC_BATTERY_State1_RedComms");
                        // Beeps on each call that shows the red frame, at most 10 times in all.
                        // With two red calls per 5-call cycle, that is five blink cycles before it
                        // goes silent until the count is reset.
                        if (chargingStateBeepCounter < 10)
                        {
                           chargingStateBeepCounter++;
                           // SND_ASYNC lets redraw return without waiting for the sound to finish.
                           Sound.Play(Sound.WAV_SmallBeep, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
                        }
                     }
                     else
                     {
                        chargingStateCounter = 0;
                     }
                     break;
               }
            }
         }

         //label      
         DSP.mainForm.Controls[controlMatrix["Label_Speed"]].Text = SYS_Data.DState.PIT_ControllerSpeed.ToString();
         // Speed value and unit text are re-read on every call, in the same format create uses for
         // the initial text.
         DSP.mainForm.Controls[controlMatrix["Label_SpeedUnits"]].Text = "[" + SYS_Data.DState.PIT_ControllerSpeed.GetUnitString() + "]";

      }


      /// <summary>
      /// Moves the highlight. The old button gets its Up image and the current button its Down
      /// image, using keys built from each control's Name plus Up or Down in the main menu's
      /// imageMatrix held by DSP. If both fields hold the same box, it ends up Down.
      /// </summary>
      public override void moveCursor()
      {
         // The null check allows a button with no image; otherwise the old bitmap is released
         // before the new one is loaded.
         if (oldButton.Image != null)
         {
            oldButton.Image.Dispose();
         }
         oldButton.Image = SYS_Display.imageResource(DSP.menuMain.imageMatrix[oldButton.Name + "Up"]);

         if (currentButton.Image != null)
         {
            currentButton.Image.Dispose();
         }
         currentButton.Image = SYS_Display.imageResource(DSP.menuMain.imageMatrix[currentButton.Name + "Down"]);

         // Recording the name here is what lets draw reselect this button after the screen is left
         // and drawn again.
         lastButtonPressed = currentButton.Name;
         currentButton.Focus();
         // currentButton becomes the old one, so the next move un-highlights it.
         oldButton = currentButton;
      }


      /// <summary>
      /// Rebuilds the main form for this screen. Controls are added in the exact order of the
      /// controlMatrix indices (Brake 0 through background 13), because redraw and the selection
      /// lookup find them by position in mainForm.Controls.
      /// </summary>
      public override void draw()
      {
         MainForm mainForm = DSP.mainForm;
         // Removing the previous screen's controls first makes this screen's positions start at 0.
         mainForm.Controls.Clear();

         // Snap returns to its UP image in case it was left pressed; the guard skips this when the
         // box or its image is missing.
         if ((pictureBox_Snap != null) && (pictureBox_Snap.Image != null))
         {
            pictureBox_Snap.Image.Dispose();
            pictureBox_Snap.Image = SYS_Display.imageResource("PIC_BUTTON_Snap_UP");
         }

         mainForm.Controls.Add(pictureBox_Brake);
         mainForm.Controls.Add(pictureBox_Advanced_Home);
         mainForm.Controls.Add(pictureBox_Load);
         mainForm.Controls.Add(pictureBox_Handsfree);
         mainForm.Controls.Add(pictureBox_Speed);
         mainForm.Controls.Add(pictureBox_Basic_Home);
         mainForm.Controls.Add(pictureBox_SetBed);
         mainForm.Controls.Add(pictureBox_Menu);
         mainForm.Controls.Add(pictureBox_Snap);
         mainForm.Controls.Add(pictureBox_Battery);
         mainForm.Controls.Add(pictureBox_Help);
         mainForm.Controls.Add(label_Speed);
         mainForm.Controls.Add(label_SpeedUnits);
         // The background is added last, so it takes index 13 and sits behind the other controls
         // in z-order.
         mainForm.Controls.Add(pictureBox_Background);


         // The battery restarts from the empty Comms icon; redraw replaces it on its next frame or
         // level change.
         if (pictureBox_Battery.Image != null)
         {
            pictureBox_Battery.Image.Dispose();
         }
         pictureBox_Battery.Image = SYS_Display.imageResource("PIC_BATTERY_State0_NoneComms");


         // Restores the selection: lastButtonPressed resolves to an index through
         // DSP.currentMenu's controlMatrix, then to the control at that position. Both fields
         // point at the same box, so the first moveCursor has a valid oldButton.
         currentButton = (PictureBox)(DSP.mainForm.Controls[DSP.currentMenu.controlMatrix[lastButtonPressed]]);
         oldButton = currentButton;
         // A fresh visit restores the full 10-beep allowance.
         chargingStateBeepCounter = 0;

         //Initialize data
         SYS_Data.CMS.requestedMode.Mode = UNITS_Mode.noLoad;
      }


      /// <summary>
      /// Builds all 14 controls once. Main buttons are 138 by 134 in two columns (x 118 and 304)
      /// and three rows (y 34, 196, 358). SetBed and Menu are 72-wide tiles at x 0, Help sits
      /// top-left, and Snap, the battery icon and the labels share the bottom strip.
      /// </summary>
      public override void create()
      {
         pictureBox_Brake = new PictureBox();
         // Each Name is the key used by both dictionaries, and moveCursor builds its image keys
         // from it.
         pictureBox_Brake.Name = "Button_Brake";
         pictureBox_Brake.Image = SYS_Display.imageResource("PIC_BUTTON_Brake_UP");
         pictureBox_Brake.Size = new System.Drawing.Size(138, 134);
         pictureBox_Brake.Location = new System.Drawing.Point(118, 34);
         pictureBox_Brake.Text = "Stretch";
         pictureBox_Brake.SizeMode = PictureBoxSizeMode.StretchImage;
         pictureBox_Brake.Visible = true;
         // All navigable buttons share EVENT_Main.Main_MouseDown.
         pictureBox_Brake.MouseDown += new MouseEventHandler(((EVENT_Main)events).Main_MouseDown);


         pictureBox_Advanced_Home = new PictureBox();
         // Name is Button_Advanced while the image is the Advanced_Home one; the dictionary keys
         // follow the Name.
         pictureBox_Advanced_Home.Name = "Button_Advanced";
         pictureBox_Advanced_Home.Image = SYS_Display.imageResource("PIC_BUTTON_Advanced_Home_UP");
         pictureBox_Advanced_Home.Size = new System.Drawing.Size(138, 134);
         pictureBox_Advanced_Home.Location = new System.Drawing.Point(304, 34);
         pictureBox_Advanced_Home.Text = "Stretch";
         pictureBox_Advanced_Home.SizeMode = PictureBoxSizeMode.StretchImage;
         pictureBox_Advanced_Home.Visible = true;
         pictureBox_Advanced_Home.MouseDown += new MouseEventHandler(((EVENT_Main)events).Main_MouseDown);


         pictureBox_Load = new PictureBox();
         pictureBox_Load.Name = "Button_Load";
         pictureBox_Load.Image = SYS_Display.imageResource("PIC_BUTTON_Load_UP");
         pictureBox_Load.Size = new System.Drawing.Size(138, 134);
         pictureBox_Load.Location = new System.Drawing.Point(118, 196);
         pictureBox_Load.Text = "Stretch";
         pictureBox_Load.SizeMode = PictureBoxSizeMode.StretchImage;
         pictureBox_Load.Visible = true;
         pictureBox_Load.MouseDown += new MouseEventHandler(((EVENT_Main)events).Main_MouseDown);


         pictureBox_Handsfree = new PictureBox();
         pictureBox_Handsfree.Name = "Button_Handsfree";
         pictureBox_Handsfree.Image = SYS_Display.imageResource("PIC_BUTTON_Handsfree_UP");
         pictureBox_Handsfree.Size = new System.Drawing.Size(138, 134);
         pictureBox_Handsfree.Location = new System.Drawing.Point(304, 196);
         pictureBox_Handsfree.Text = "Stretch";
         pictureBox_Handsfree.SizeMode = PictureBoxSizeMode.StretchImage;
         pictureBox_Handsfree.Visible = true;
         pictureBox_Handsfree.MouseDown += new MouseEventHandler(((EVENT_Main)events).Main_MouseDown);


         pictureBox_Speed = new PictureBox();
         pictureBox_Speed.Name = "Button_Speed";
         pictureBox_Speed.Image = SYS_Display.imageResource("PIC_BUTTON_Speed_UP");
         pictureBox_Speed.Size = new System.Drawing.Size(138, 134);
         pictureBox_Speed.Location = new System.Drawing.Point(118, 358);
         pictureBox_Speed.Text = "Stretch";
         pictureBox_Speed.SizeMode = PictureBoxSizeMode.StretchImage;
         pictureBox_Speed.Visible = true;
         pictureBox_Speed.MouseDown += new MouseEventHandler(((EVENT_Main)events).Main_MouseDown);


         pictureBox_Basic_Home = new PictureBox();
         pictureBox_Basic_Home.Name = "Button_Basic";
         pictureBox_Basic_Home.Image = SYS_Display.imageResource("PIC_BUTTON_Basic_Home_UP");
         pictureBox_Basic_Home.Size = new System.Drawing.Size(138, 134);
         pictureBox_Basic_Home.Location = new System.Drawing.Point(304, 358);
         pictureBox_Basic_Home.Text = "Stretch";
         pictureBox_Basic_Home.SizeMode = PictureBoxSizeMode.StretchImage;
         pictureBox_Basic_Home.Visible = true;
         pictureBox_Basic_Home.MouseDown += new MouseEventHandler(((EVENT_Main)events).Main_MouseDown);


         pictureBox_SetBed = new PictureBox();
         pictureBox_SetBed.Name = "Button_SetBed";
         pictureBox_SetBed.Image = SYS_Display.imageResource("PIC_BUTTON_SetBed_UP");
         pictureBox_SetBed.Size = new System.Drawing.Size(72, 134);
         pictureBox_SetBed.Location = new System.Drawing.Point(0, 196);
         pictureBox_SetBed.Text = "Stretch";
         pictureBox_SetBed.SizeMode = PictureBoxSizeMode.StretchImage;
         pictureBox_SetBed.Visible = true;
         pictureBox_SetBed.MouseDown += new MouseEventHandler(((EVENT_Main)events).Main_MouseDown);


         pictureBox_Menu = new PictureBox();
         pictureBox_Menu.Name = "Button_Menu";
         pictureBox_Menu.Image = SYS_Display.imageResource("PIC_BUTTON_Menu_UP");
         pictureBox_Menu.Size = new System.Drawing.Size(72, 134);
         pictureBox_Menu.Location = new System.Drawing.Point(0, 358);
         pictureBox_Menu.Text = "Stretch";
         pictureBox_Menu.SizeMode = PictureBoxSizeMode.StretchImage;
         pictureBox_Menu.Visible = true;
         pictureBox_Menu.MouseDown += new MouseEventHandler(((EVENT_Main)events).Main_MouseDown);


         pictureBox_Snap = new PictureBox();
         pictureBox_Snap.Name = "Button_Snap";
         pictureBox_Snap.Image = SYS_Display.imageResource("PIC_BUTTON_Snap_UP");
         pictureBox_Snap.Size = new System.Drawing.Size(152, 36);
         pictureBox_Snap.Location = new System.Drawing.Point(328, 560);
         pictureBox_Snap.Text = "Stretch";
         pictureBox_Snap.SizeMode = PictureBoxSizeMode.StretchImage;
         pictureBox_Snap.Visible = true;
         // Snap is the only control wired to EVENT_Main.MouseClick instead of Main_MouseDown,
         // though still on the MouseDown event.
         pictureBox_Snap.MouseDown += new MouseEventHandler(((EVENT_Main)events).MouseClick);


         // The battery icon gets no mouse handler; redraw alone changes its image.
         pictureBox_Battery = new PictureBox();
         pictureBox_Battery.Name = "Icon_Battery";
         pictureBox_Battery.Image = SYS_Display.imageResource("PIC_BATTERY_State0_NoneComms");
         pictureBox_Battery.Size = new System.Drawing.Size(124, 114);
         pictureBox_Battery.Location = new System.Drawing.Point(0, 526);
         pictureBox_Battery.Text = "Stretch";
         pictureBox_Battery.SizeMode = PictureBoxSizeMode.StretchImage;
         pictureBox_Battery.Visible = true;


         pictureBox_Help = new PictureBox();
         pictureBox_Help.Name = "Button_Help";
         pictureBox_Help.Image = SYS_Display.imageResource("PIC_BUTTON_Help_UP");
         pictureBox_Help.Size = new System.Drawing.Size(84, 168);
         pictureBox_Help.Location = new System.Drawing.Point(0, 0);
         pictureBox_Help.Text = "Stretch";
         pictureBox_Help.SizeMode = PictureBoxSizeMode.StretchImage;
         pictureBox_Help.Visible = true;
         pictureBox_Help.MouseDown += new MouseEventHandler(((EVENT_Main)events).Main_MouseDown);


         // The speed label starts with the current controller speed; redraw refreshes it at index
         // 11.
         label_Speed = new Label();
         label_Speed.Name = "Label_Speed";
         label_Speed.Text = SYS_Data.DState.PIT_ControllerSpeed.ToString();
         label_Speed.Size = new System.Drawing.Size(120, 32);
         label_Speed.Location = new System.Drawing.Point(146, 608);
         label_Speed.TextAlign = ContentAlignment.TopRight;
         label_Speed.Font = new Font("Courier New", 12, FontStyle.Regular);
         label_Speed.BackColor = Color.Black;
         label_Speed.ForeColor = Color.White;


         // The units label wraps the unit string in square brackets, as redraw does at index 12.
         label_SpeedUnits = new Label();
         label_SpeedUnits.Name = "Label_SpeedUnits";
         label_SpeedUnits.Text = "[" + SYS_Data.DState.PIT_ControllerSpeed.GetUnitString() + "]";
         label_SpeedUnits.Size = new System.Drawing.Size(120, 38);
         label_SpeedUnits.Location = new System.Drawing.Point(346, 596);
         label_SpeedUnits.TextAlign = ContentAlignment.TopCenter;
         label_SpeedUnits.Font = new Font("FFX Rounded Light", 13, FontStyle.Regular);
         label_SpeedUnits.BackColor = Color.Black;
         label_SpeedUnits.ForeColor = Color.LightGray;


         // Full-screen 480 by 640 backdrop named PIC_Home, index 13 in controlMatrix.
         pictureBox_Background = new PictureBox();
         pictureBox_Background.Name = "PIC_Home";
         pictureBox_Background.Image = SYS_Display.imageResource("PIC_BACKGND_Home");
         pictureBox_Background.Size = new System.Drawing.Size(480, 640);
         pictureBox_Background.Text = "Stretch";
         pictureBox_Background.SizeMode = PictureBoxSizeMode.StretchImage;
         pictureBox_Background.Location = new System.Drawing.Point(0, 0);


         //
         // creating dictionaries
         //
         createDictionaries();
      }

      /// <summary>
      /// Fills the two lookup tables. The null checks leave existing dictionaries untouched on
      /// later calls. Any key added twice would make Dictionary.Add throw.
      /// </summary>
      public void createDictionaries()
      {
         /* controlMatrix is
          * very important as it maps all the visible controls and their grouping to the
          * index in the control array, this means we can change the order of the controls
          * array and not have to update ANYTHING else
          */

         //stop unwanted overwriting with static

         if (controlMatrix == null)
         {
            controlMatrix = new Dictionary<string, int>();
            controlMatrix.Clear();
            //Static Button_Brake references
            controlMatrix.Add("Button_Brake", 0);      //cm[current],0[neighbor]=SELECTED
            controlMatrix.Add("Button_BrakeUp", 0);   //cm[current],0[neighbor]
            controlMatrix.Add("Button_BrakeDown", 2);   //cm[current],2[neighbor]
            controlMatrix.Add("Button_BrakeLeft", 10);   //cm[current],10[neighbor]
            controlMatrix.Add("Button_BrakeRight", 1);   //cm[current],1[neighbor]

            //Static Button_Advanced references
            controlMatrix.Add("Button_Advanced", 1);
            // Advanced is the top-right tile, so Up and Right both point back to itself (1).
            controlMatrix.Add("Button_AdvancedUp", 1);
            controlMatrix.Add("Button_AdvancedDown", 3);
            controlMatrix.Add("Button_AdvancedLeft", 0);
            controlMatrix.Add("Button_AdvancedRight", 1);

            //Static Button_Load references
            controlMatrix.Add("Button_Load", 2);
            controlMatrix.Add("Button_LoadUp", 0);
            controlMatrix.Add("Button_LoadDown", 4);
            controlMatrix.Add("Button_LoadLeft", 6);
            controlMatrix.Add("Button_LoadRight", 3);

            //Static Button_Handsfree references
            controlMatrix.Add("Button_Handsfree", 3);
            controlMatrix.Add("Button_HandsfreeUp", 1);
            controlMatrix.Add("Button_HandsfreeDown", 5);
            controlMatrix.Add("Button_HandsfreeLeft", 2);
            controlMatrix.Add("Button_HandsfreeRight", 3);

            //Static Button_Speed references
            controlMatrix.Add("Button_Speed", 4);
            // Speed (4) Left goes to Menu (7), and Menu Right returns to Speed; Basic Left also
            // goes to Speed.
            controlMatrix.Add("Button_SpeedUp", 2);
            controlMatrix.Add("Button_SpeedDown", 4);
            controlMatrix.Add("Button_SpeedLeft", 7);
            controlMatrix.Add("Button_SpeedRight", 5);

            //Static Button_Basic references
            controlMatrix.Add("Button_Basic", 5);
            controlMatrix.Add("Button_BasicUp", 3);
            controlMatrix.Add("Button_BasicDown", 5);
            controlMatrix.Add("Button_BasicLeft", 4);
            controlMatrix.Add("Button_BasicRight", 5);

            //Static Button_SetBed references
            controlMatrix.Add("Button_SetBed", 6);
            // SetBed Up reaches Help (10) and Help Down reaches SetBed (6), linking the left
            // column.
            controlMatrix.Add("Button_SetBedUp", 10);
            controlMatrix.Add("Button_SetBedDown", 7);
            controlMatrix.Add("Button_SetBedLeft", 6);
            controlMatrix.Add("Button_SetBedRight", 2);

            //Static Button_Menu references
            controlMatrix.Add("Button_Menu", 7);
            controlMatrix.Add("Button_MenuUp", 6);
            controlMatrix.Add("Button_MenuDown", 7);
            controlMatrix.Add("Button_MenuLeft", 7);
            controlMatrix.Add("Button_MenuRight", 4);

            //Static Button_Snap references
            controlMatrix.Add("Button_Snap", 8);

            //Static Icon_Battery references
            controlMatrix.Add("Icon_Battery", 9);

            //Static Button_Help references
            controlMatrix.Add("Button_Help", 10);
            // Help (10) is reached from Brake Left and SetBed Up. No direction entry anywhere
            // points to 8 or 9, so arrow moves never land on Snap or the battery icon.
            controlMatrix.Add("Button_HelpUp", 10);
            controlMatrix.Add("Button_HelpDown", 6);
            controlMatrix.Add("Button_HelpLeft", 10);
            controlMatrix.Add("Button_HelpRight", 0);

            //Static Label_Speed references
            controlMatrix.Add("Label_Speed", 11);
            // The labels and background (11 to 13) have only their own indices, used by redraw and
            // draw for lookups.
            controlMatrix.Add("Label_SpeedUnits", 12);

            //Static Background references
            controlMatrix.Add("PIC_Home", 13);
         }

         // imageMatrix reuses the Name plus Up or Down key pattern but maps to image resource
         // names, not indices. For example, Button_BrakeUp is a neighbour index in controlMatrix
         // and the released image here.
         if (imageMatrix == null)
         {
            imageMatrix = new Dictionary<string, string>();
            imageMatrix.Clear();

            //match the up and down buttons to their images - saves dealing with name checks when drawing
            imageMatrix.Add("Button_BrakeUp", "PIC_BUTTON_Brake_UP");
            imageMatrix.Add("Button_BrakeDown", "PIC_BUTTON_Brake_DOWN");
            imageMatrix.Add("Button_AdvancedUp", "PIC_BUTTON_Advanced_Home_UP");
            imageMatrix.Add("Button_AdvancedDown", "PIC_BUTTON_Advanced_Home_DOWN");
            imageMatrix.Add("Button_LoadUp", "PIC_BUTTON_Load_UP");
            imageMatrix.Add("Button_LoadDown", "PIC_BUTTON_Load_DOWN");
            imageMatrix.Add("Button_HandsfreeUp", "PIC_BUTTON_Handsfree_UP");
            imageMatrix.Add("Button_HandsfreeDown", "PIC_BUTTON_Handsfree_DOWN");
            imageMatrix.Add("Button_SpeedUp", "PIC_BUTTON_Speed_UP");
            imageMatrix.Add("Button_SpeedDown", "PIC_BUTTON_Speed_DOWN");
            imageMatrix.Add("Button_BasicUp", "PIC_BUTTON_Basic_Home_UP");
            imageMatrix.Add("Button_BasicDown", "PIC_BUTTON_Basic_Home_DOWN");
            imageMatrix.Add("Button_SetBedUp", "PIC_BUTTON_SetBed_UP");
            imageMatrix.Add("Button_SetBedDown", "PIC_BUTTON_SetBed_DOWN");
            imageMatrix.Add("Button_MenuUp", "PIC_BUTTON_Menu_UP");
            imageMatrix.Add("Button_MenuDown", "PIC_BUTTON_Menu_DOWN");
            imageMatrix.Add("Button_SnapUp", "PIC_BUTTON_Snap_UP");
            imageMatrix.Add("Button_SnapDown", "PIC_BUTTON_Snap_DOWN");
            imageMatrix.Add("Button_HelpUp", "PIC_BUTTON_Help_UP");
            imageMatrix.Add("Button_HelpDown", "PIC_BUTTON_Help_DOWN");
         }
      }
   }
}
