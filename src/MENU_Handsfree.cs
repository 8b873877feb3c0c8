using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.WindowsMobile.Status;
using OpenNETCF;

namespace CommandModule
{
  /// <summary>
  /// This is a MENU for Meldera_Comms V1.00
  /// </summary>
  class MENU_Handsfree : MENU_Base
  {
    /// <summary>
    /// Last handsfree state whose picture was loaded; redraw reloads the picture only when the live
    /// state differs from it.
    /// </summary>
    private SYS_DynoState.handsfreeStates PIT_HandsfreeState_Old;

    /// <summary>
    /// These are the Controls for this menu
    /// </summary>
    private PictureBox pictureBox_Back;
    private PictureBox pictureBox_Snap;
    private Label label_Speed;
    private Label label_SpeedUnits;
    private PictureBox pictureBox_Background;

    /// <summary>
    /// Constructor for the MENU class
    /// </summary>
    /// <param name="DSP"></param>
    public MENU_Handsfree(SYS_Display DSP)
    {
      // Set up the class references.
      this.DSP = DSP;
      events = new EVENT_Handsfree(DSP);
      // Get on with making the menu
      create();
    }

    /// <summary>
    /// Method to handle the refreshing of changed controls
    /// </summary>
    public override void redraw()
    {
      // Set the image state for the back button
      setBackButton(false);

      base.setButtonState(ref SnapStateTimer,      "Button_Snap",  "PIC_BUTTON_Snap_DOWN",                     "PIC_BUTTON_Snap_UP");

      // The full-screen background at index 4 carries the instruction picture for the current
      // handsfree state.
      PictureBox pb = (PictureBox)DSP.mainForm.Controls[controlMatrix["PIC_HandsfreeMessage"]];

      // Each case swaps the picture only on a change of state, so a steady state costs no image
      // load or repaint per redraw. Refresh makes the new picture paint at once. A state not
      // listed leaves the current picture in place.
      switch (SYS_Data.DState.PIT_HandsfreeState)
      {
        case SYS_DynoState.handsfreeStates.AccelerateToStartSpeed:
          if (PIT_HandsfreeState_Old != SYS_DynoState.handsfreeStates.AccelerateToStartSpeed)
          {
            pb.Image.Dispose();
            pb.Image = SYS_Display.imageResource("PIC_BACKGND_Handsfree_AccelerateToStartSpeed");
            pb.Refresh();
          }
          break;

        case SYS_DynoState.handsfreeStates.OpenThrottle:
          if (PIT_HandsfreeState_Old != SYS_DynoState.handsfreeStates.OpenThrottle)
          {
            pb.Image.Dispose();
            pb.Image = SYS_Display.imageResource("PIC_BACKGND_Handsfree_OpenThrottle");
            pb.Refresh();
          }
          break;
          
        case SYS_DynoState.handsfreeStates.RampingUp:
          if (PIT_HandsfreeState_Old != SYS_DynoState.handsfreeStates.RampingUp)
          {
            pb.Image.Dispose();
            pb.Image = SYS_Display.imageResource("PIC_BACKGND_Handsfree_RampingUp");
            pb.Refresh();
          }
          break;

        case SYS_DynoState.handsfreeStates.RampingDown:
          if (PIT_HandsfreeState_Old != SYS_DynoState.handsfreeStates.RampingDown)
          {
            pb.Image.Dispose();
            pb.Image = SYS_Display.imageResource("PIC_BACKGND_Handsfree_RampingDown");
            pb.Refresh();
          }
          break;

        case SYS_DynoState.handsfreeStates.CloseThrottle:
          if (PIT_HandsfreeState_Old != SYS_DynoState.handsfreeStates.CloseThrottle)
          {
            pb.Image.Dispose();
            pb.Image = SYS_Display.imageResource("PIC_BACKGND_Handsfree_CloseThrottle");
            pb.Refresh();
          }
          break;

        case SYS_DynoState.handsfreeStates.SlowToStartSpeed:
          if (PIT_HandsfreeState_Old != SYS_DynoState.handsfreeStates.SlowToStartSpeed)
          {
            pb.Image.Dispose();
            pb.Image = SYS_Display.imageResource("PIC_BACKGND_Handsfree_SlowToStartSpeed");
            pb.Refresh();
          }
          break;
      }
      // Stored after the switch so the next redraw compares against the picture now shown.
      PIT_HandsfreeState_Old = SYS_Data.DState.PIT_HandsfreeState;

      DSP.mainForm.Controls[controlMatrix["Label_Speed"]].Text        = SYS_Data.DState.PIT_ControllerSpeed.ToString();
      DSP.mainForm.Controls[controlMatrix["Label_SpeedUnits"]].Text   = "[" + SYS_Data.DState.PIT_ControllerSpeed.GetUnitString() + "]";
    }

    /// <summary>
    /// Move the hilighted button around the menu
    /// </summary>
    public override void moveCursor()
    {
      // The cursor always rests on Back; this screen has no cursor map.
      DSP.mainForm.Controls[controlMatrix["Button_Back"]].Focus();
    }

    /// <summary>
    /// Draws the menu from scratch
    /// </summary>
    public override void draw()
    {
      MainForm mainForm = DSP.mainForm;
      // Clear all the screen components 
      mainForm.Controls.Clear();

      // Snap is reset to its up image on every entry.
      if (pictureBox_Snap != null && pictureBox_Snap.Image != null)
      {
        pictureBox_Snap.Image.Dispose();
        pictureBox_Snap.Image = SYS_Display.imageResource("PIC_BUTTON_Snap_UP");
      }

      // Add order must match controlMatrix indexes 0 to 4; the background goes last so it sits
      // behind the other controls.
      mainForm.Controls.Add(pictureBox_Back);
      mainForm.Controls.Add(pictureBox_Snap);
      mainForm.Controls.Add(label_Speed);
      mainForm.Controls.Add(label_SpeedUnits);
      mainForm.Controls.Add(pictureBox_Background);

      // The picture from create or an earlier visit is released before the current state's picture
      // is loaded.
      if (pictureBox_Background.Image != null)
      {
        pictureBox_Background.Image.Dispose();
      }
      switch (SYS_Data.DState.PIT_HandsfreeState)
      {
        case SYS_DynoState.handsfreeStates.AccelerateToStartSpeed:
          pictureBox_Background.Image = SYS_Display.imageResource("PIC_BACKGND_Handsfree_AccelerateToStartSpeed");
          break;

        case SYS_DynoState.handsfreeStates.OpenThrottle:
          pictureBox_Background.Image = SYS_Display.imageResource("PIC_BACKGND_Handsfree_OpenThrottle");
          break;

        case SYS_DynoState.handsfreeStates.RampingUp:
          pictureBox_Background.Image = SYS_Display.imageResource("PIC_BACKGND_Handsfree_RampingUp");
          break;

        case SYS_DynoState.handsfreeStates.RampingDown:
          pictureBox_Background.Image = SYS_Display.imageResource("PIC_BACKGND_Handsfree_RampingDown");
          break;

        case SYS_DynoState.handsfreeStates.CloseThrottle:
          pictureBox_Background.Image = SYS_Display.imageResource("PIC_BACKGND_Handsfree_CloseThrottle");
          break;

        case SYS_DynoState.handsfreeStates.SlowToStartSpeed:
          pictureBox_Background.Image = SYS_Display.imageResource("PIC_BACKGND_Handsfree_SlowToStartSpeed");
          break;
      }
      
      // The background was created hidden and is shown only now that it holds the picture for the
      // current state.
      pictureBox_Background.Visible = true;

      // Entering this menu asks the unit for handsfree mode.
      SYS_Data.CMS.requestedMode.Mode = UNITS_Mode.handsfree;
      // Syncing here stops the first redraw from reloading the picture draw has just set.
      PIT_HandsfreeState_Old = SYS_Data.DState.PIT_HandsfreeState;
    }

    /// <summary>
    /// Creates the controls that are displayed on the menu
    /// </summary>
    public override void create()
    {
      // Create the BACK button
      pictureBox_Back = new PictureBox();
      pictureBox_Back.Name = "Button_Back";
      pictureBox_Back.Image = SYS_Display.imageResource("PIC_BUTTON_Back_UP_Comms");
      pictureBox_Back.Size = new Size(124, 114);
      pictureBox_Back.Location = new Point(0, 526);
      pictureBox_Back.Text = "Stretch";
      pictureBox_Back.SizeMode = PictureBoxSizeMode.StretchImage;
      pictureBox_Back.Visible = true;
      pictureBox_Back.MouseDown += new MouseEventHandler(((EVENT_Handsfree)events).MouseClick);

      // Create the SNAP button
      pictureBox_Snap = new PictureBox();
      pictureBox_Snap.Name = "Button_Snap";
      pictureBox_Snap.Image = SYS_Display.imageResource("PIC_BUTTON_Snap_UP");
      pictureBox_Snap.Size = new Size(152, 36);
      pictureBox_Snap.Location = new Point(328, 560);
      pictureBox_Snap.Text = "Stretch";
      pictureBox_Snap.SizeMode = PictureBoxSizeMode.StretchImage;
      pictureBox_Snap.Visible = true;
      pictureBox_Snap.MouseDown += new MouseEventHandler(((EVENT_Handsfree)events).MouseClick);

      // Create the Speed readout
      label_Speed = new Label();
      label_Speed.Name = "Label_Speed";
      label_Speed.Text = SYS_Data.DState.PIT_ControllerSpeed.ToString();
      label_Speed.Size = new Size(120, 32);
      label_Speed.Location = new Point(146, 608);
      label_Speed.TextAlign = ContentAlignment.TopRight;
      label_Speed.Font = new Font("Courier New", 12, FontStyle.Regular);
      label_Speed.BackColor = Color.Black;
      label_Speed.ForeColor = Color.White;

      // Create the Speed units readout
      label_SpeedUnits = new Label();
      label_SpeedUnits.Name = "Label_SpeedUnits";
      label_SpeedUnits.Text = "[" + SYS_Data.DState.PIT_ControllerSpeed.GetUnitString() + "]";
      label_SpeedUnits.Size = new Size(120, 38);
      label_SpeedUnits.Location = new Point(346, 596);
      label_SpeedUnits.TextAlign = ContentAlignment.TopCenter;
      label_SpeedUnits.Font = new Font("FFX Rounded Light", 13, FontStyle.Regular);
      label_SpeedUnits.BackColor = Color.Black;
      label_SpeedUnits.ForeColor = Color.LightGray;

      // Create the Background picture
      pictureBox_Background = new PictureBox();
      // This name is the controlMatrix key redraw uses to find the control.
      pictureBox_Background.Name = "PIC_HandsfreeMessage";
      pictureBox_Background.Image = SYS_Display.imageResource("PIC_BACKGND_Handsfree_AccelerateToStartSpeed");
      pictureBox_Background.Size = new Size(480, 640);
      pictureBox_Background.Location = new Point(0, 0);
      pictureBox_Background.Text = "Stretch";
      pictureBox_Background.SizeMode = PictureBoxSizeMode.StretchImage;
      // Hidden until draw has loaded the picture for the live state.
      pictureBox_Background.Visible = false;

      // Create the image and control class lookup matracies
      createDictionaries();
    }

    /// <summary>
    /// Method to create the image and control class lookup tables
    /// </summary>
    public void createDictionaries()
    {
      // Built only once; a repeated Add would throw.
      if (controlMatrix == null)
      {
        // Create the control dictionary and add the buttons
        controlMatrix = new Dictionary<string, int>();
        controlMatrix.Clear();
        controlMatrix.Add("Button_Back", 0);
        controlMatrix.Add("Button_Snap", 1);
        controlMatrix.Add("Label_Speed", 2);
        controlMatrix.Add("Label_SpeedUnits", 3);
        controlMatrix.Add("PIC_HandsfreeMessage", 4);
      }

      // Left empty: pictures are chosen by state in code, not through imageMatrix.
      if (imageMatrix == null)
      {
        // Create the image dictionary to resolve PICTURE ressource names
        imageMatrix = new Dictionary<string, string>();
        imageMatrix.Clear();
      }
    }
  }

  /// <summary>
  /// This is a MENU for Meldera_Comms V1.00
  /// </summary>
  class MENU_Balance : MENU_Base
  {
    /// <summary>
    /// These are the Controls for this menu
    /// </summary>
    private PictureBox pictureBox_Back;
    private PictureBox pictureBox_ARROW_Up;
    private PictureBox pictureBox_ARROW_Right;
    private PictureBox pictureBox_ARROW_Down;
    private PictureBox pictureBox_ARROW_Left;
    private PictureBox pictureBox_Snap;
    private Label label_RequestedBalance;
    private Label label_Speed;
    private Label label_SpeedUnits;
    private PictureBox pictureBox_Resolution;
    private PictureBox pictureBox_Background;

    /// <summary>
    /// Constructor for the MENU class
    /// </summary>
    /// <param name="DSP"></param>
    public MENU_Balance(SYS_Display DSP)
    {
      // Set up the class references.
      this.DSP = DSP;
      events = new EVENT_Balance(DSP);
      // Get on with making the menu
      create();
    }

    /// <summary>
    /// Method to handle the refreshing of changed controls
    /// </summary>
    public override void redraw()
    {
      // Set the image state for the back button
      setBackButton(false);

      base.setButtonState(ref SnapStateTimer,      "Button_Snap",  "PIC_BUTTON_Snap_DOWN",                     "PIC_BUTTON_Snap_UP");
      base.setButtonState(ref UpArrowStateTimer,   "Button_Up",    "PIC_ARROW_Up_RedHightlighted",             "PIC_ARROW_Up_Red");
      base.setButtonState(ref RightArrowStateTimer,"Button_Right", "PIC_ARROW_Right_RedHightlighted",          "PIC_ARROW_Right_Red");
      base.setButtonState(ref DownArrowStateTimer, "Button_Down",  "PIC_ARROW_Down_RedHighlighted",            "PIC_ARROW_Down_Red");
      base.setButtonState(ref LeftArrowStateTimer, "Button_Left",  "PIC_ARROW_Left_RedHightlighted",           "PIC_ARROW_Left_Red");

      // First update the resolution status
      PictureBox resPB = (PictureBox) DSP.mainForm.Controls[controlMatrix["PIC_Resolution"]];
      // The old picture is released before the new one is assigned; this happens on every redraw,
      // not only when the unit or resolution changes.
      resPB.Image.Dispose();
      // The key is "UnitImage_" plus the unit string plus the resolution type; a unit string of
      // "rpm" at fine resolution gives "UnitImage_rpmfine". A combination missing from imageMatrix
      // throws KeyNotFoundException. The table is read through DSP.menuBalance, not this instance.
      resPB.Image = SYS_Display.imageResource(DSP.menuBalance.imageMatrix["UnitImage_" + SYS_Data.CMS.requestedBalance.GetUnitString() + SYS_Data.CMS.requestedBalance.ResolutionType.ToString()]);

      // Now the digits readout
      DSP.mainForm.Controls[controlMatrix["Label_RequestedBalance"]].Text = SYS_Data.CMS.requestedBalance.ToString();      
      DSP.mainForm.Controls[controlMatrix["Label_Speed"]].Text            = SYS_Data.DState.PIT_ControllerSpeed.ToString();
      DSP.mainForm.Controls[controlMatrix["Label_SpeedUnits"]].Text       = "[" + SYS_Data.DState.PIT_ControllerSpeed.GetUnitString() + "]";
    }

    /// <summary>
    /// Move the hilighted button around the menu
    /// </summary>
    public override void moveCursor()
    {
      // The cursor always rests on Back; this screen has no cursor map.
      DSP.mainForm.Controls[controlMatrix["Button_Back"]].Focus();
    }

    /// <summary>
    /// Draws the menu from scratch
    /// </summary>
    public override void draw()
    {
      MainForm mainForm = DSP.mainForm;
      // Clear all the screen components 
      mainForm.Controls.Clear();

      if (pictureBox_Snap != null && pictureBox_Snap.Image != null)
      {
        pictureBox_Snap.Image.Dispose();
        pictureBox_Snap.Image = SYS_Display.imageResource("PIC_BUTTON_Snap_UP");
      }

      // Add order must match controlMatrix indexes 0 to 10; the background goes last so it sits
      // behind the other controls.
      mainForm.Controls.Add(pictureBox_Back);
      mainForm.Controls.Add(pictureBox_ARROW_Up);
      mainForm.Controls.Add(pictureBox_ARROW_Right);
      mainForm.Controls.Add(pictureBox_ARROW_Down);
      mainForm.Controls.Add(pictureBox_ARROW_Left);
      mainForm.Controls.Add(pictureBox_Snap);
      mainForm.Controls.Add(label_RequestedBalance);
      mainForm.Controls.Add(label_Speed);
      mainForm.Controls.Add(label_SpeedUnits);
      mainForm.Controls.Add(pictureBox_Resolution);
      mainForm.Controls.Add(pictureBox_Background);

      // Now do the requested balance stuff
      if (SYS_Data.DState.PC_TransmissionType == TRANSMISSIONS.Locked_4WD)
      {
        // The request is rebuilt on every entry so its units and limits follow the current
        // transmission type, while BaseValue is carried over so the requested value survives the
        // switch. Locked 4WD uses a percent value bounded and stepped by the BalanceLoad settings.
        // Both branches start at fine resolution.
        SYS_Data.CMS.requestedBalance = new SYS_Unit(UNITS_TYPE.percent, UNITS_TYPE.percent, SYS_Data.CMS.requestedBalance.BaseValue, 0,
                                                     SYS_Config.BalanceLoadMax, SYS_Config.BalanceLoadMin, 
                                                     SYS_Config.BalanceLoadSmallInc, SYS_Config.BalanceLoadLargeInc, SYS_Config.BalanceLoadSmallInc, SYS_Config.BalanceLoadLargeInc, 
                                                     RESOLUTION_TYPE.fine);
      }
      else
      {
        // Otherwise the base unit is revsps, shown in the configured speed units and bounded and
        // stepped by the BalanceSpeed settings.
        SYS_Data.CMS.requestedBalance = new SYS_Unit(UNITS_TYPE.revsps, SYS_Config.SpeedUnits, SYS_Data.CMS.requestedBalance.BaseValue, 1,
                                                     SYS_Config.BalanceSpeedMax, SYS_Config.BalanceSpeedMin, 
                                                     SYS_Config.BalanceSpeedSmallInc, SYS_Config.BalanceSpeedLargeInc, SYS_Config.BalanceSpeedSmallInc, SYS_Config.BalanceSpeedLargeInc, 
                                                     RESOLUTION_TYPE.fine);
      }
      // A manual balance request is flagged on every entry to this menu.
      SYS_Data.CMS.requestedMode.ManualBalanceRequested = true;
    }

    /// <summary>
    /// Creates the controls that are displayed on the menu
    /// </summary>
    public override void create()
    {
      // Create the BACK button
      pictureBox_Back = new PictureBox();
      pictureBox_Back.Name = "Button_Back";
      pictureBox_Back.Image = SYS_Display.imageResource("PIC_BUTTON_Back_UP_Comms");
      pictureBox_Back.Size = new Size(124, 114);
      pictureBox_Back.Location = new Point(0, 526);
      pictureBox_Back.Text = "Stretch";
      pictureBox_Back.SizeMode = PictureBoxSizeMode.StretchImage;
      pictureBox_Back.Visible = true;
      pictureBox_Back.MouseDown += new MouseEventHandler(((EVENT_Balance)events).MouseClick);

      // Create the UP arrow button
      pictureBox_ARROW_Up = new PictureBox();
      pictureBox_ARROW_Up.Name = "Button_Up";
      pictureBox_ARROW_Up.Image = SYS_Display.imageResource("PIC_ARROW_Up_Red");
      pictureBox_ARROW_Up.Size = new Size(110, 98);
      pictureBox_ARROW_Up.Location = new Point(208, 270);
      pictureBox_ARROW_Up.Text = "Stretch";
      pictureBox_ARROW_Up.SizeMode = PictureBoxSizeMode.StretchImage;
      pictureBox_ARROW_Up.Visible = true;
      pictureBox_ARROW_Up.MouseDown += new MouseEventHandler(((EVENT_Balance)events).MouseClick);

      // Create the RIGHT arrow button
      pictureBox_ARROW_Right = new PictureBox();
      pictureBox_ARROW_Right.Name = "Button_Right";
      pictureBox_ARROW_Right.Image = SYS_Display.imageResource("PIC_ARROW_Right_Red");
      pictureBox_ARROW_Right.Size = new Size(80, 90);
      pictureBox_ARROW_Right.Location = new Point(382, 364);
      pictureBox_ARROW_Right.Text = "Stretch";
      pictureBox_ARROW_Right.SizeMode = PictureBoxSizeMode.StretchImage;
      pictureBox_ARROW_Right.Visible = true;
      pictureBox_ARROW_Right.MouseDown += new MouseEventHandler(((EVENT_Balance)events).MouseClick);

      // Create the DOWN arrow button
      pictureBox_ARROW_Down = new PictureBox();
      pictureBox_ARROW_Down.Name = "Button_Down";
      pictureBox_ARROW_Down.Image = SYS_Display.imageResource("PIC_ARROW_Down_Red");
      pictureBox_ARROW_Down.Size = new Size(90, 98);
      pictureBox_ARROW_Down.Location = new Point(208, 450);
      pictureBox_ARROW_Down.Text = "Stretch";
      pictureBox_ARROW_Down.SizeMode = PictureBoxSizeMode.StretchImage;
      pictureBox_ARROW_Down.Visible = true;
      pictureBox_ARROW_Down.MouseDown += new MouseEventHandler(((EVENT_Balance)events).MouseClick);

       // Create the LEFT arrow button
      pictureBox_ARROW_Left = new PictureBox();
      pictureBox_ARROW_Left.Name = "Button_Left";
      pictureBox_ARROW_Left.Image = SYS_Display.imageResource("PIC_ARROW_Left_Red");
      pictureBox_ARROW_Left.Size = new Size(80, 90);
      pictureBox_ARROW_Left.Location = new Point(72, 364);
      pictureBox_ARROW_Left.Text = "Stretch";
      pictureBox_ARROW_Left.SizeMode = PictureBoxSizeMode.StretchImage;
      pictureBox_ARROW_Left.Visible = true;
      pictureBox_ARROW_Left.MouseDown += new MouseEventHandler(((EVENT_Balance)events).MouseClick);

      // Create the SNAP button
      pictureBox_Snap = new PictureBox();
      pictureBox_Snap.Name = "Button_Snap";
      pictureBox_Snap.Image = SYS_Display.imageResource("PIC_BUTTON_Snap_UP");
      pictureBox_Snap.Size = new Size(152, 36);
      pictureBox_Snap.Location = new Point(328, 560);
      pictureBox_Snap.Text = "Stretch";
      pictureBox_Snap.SizeMode = PictureBoxSizeMode.StretchImage;
      pictureBox_Snap.Visible = true;
      pictureBox_Snap.MouseDown += new MouseEventHandler(((EVENT_Balance)events).MouseClick);

      // Create the requested balance readout
      label_RequestedBalance = new Label();
      label_RequestedBalance.Name = "Label_RequestedBalance";
      label_RequestedBalance.Text = "";
      label_RequestedBalance.Size = new Size(280, 80);
      label_RequestedBalance.Location = new Point(140, 74);
      label_RequestedBalance.TextAlign = ContentAlignment.TopRight;
      label_RequestedBalance.Font = new Font("Courier New", 30, FontStyle.Regular);
      label_RequestedBalance.BackColor = Color.White;
      label_RequestedBalance.ForeColor = Color.Black;

      // Create the Speed readout
      label_Speed = new Label();
      label_Speed.Name = "Label_Speed";
      label_Speed.Text = SYS_Data.DState.PIT_ControllerSpeed.ToString();
      label_Speed.Size = new Size(120, 32);
      label_Speed.Location = new Point(146, 608);
      label_Speed.TextAlign = ContentAlignment.TopRight;
      label_Speed.Font = new Font("Courier New", 12, FontStyle.Regular);
      label_Speed.BackColor = Color.Black;
      label_Speed.ForeColor = Color.White;

      // Create the Speed units readout
      label_SpeedUnits = new Label();
      label_SpeedUnits.Name = "Label_SpeedUnits";
      label_SpeedUnits.Text = "[" + SYS_Data.DState.PIT_ControllerSpeed.GetUnitString() + "]";
      label_SpeedUnits.Size = new Size(120, 38);
      label_SpeedUnits.Location = new Point(346, 596);
      label_SpeedUnits.TextAlign = ContentAlignment.TopCenter;
      label_SpeedUnits.Font = new Font("FFX Rounded Light", 13, FontStyle.Regular);
      label_SpeedUnits.BackColor = Color.Black;
      label_SpeedUnits.ForeColor = Color.LightGray;

      // Create the Digits resolution picture
      pictureBox_Resolution = new PictureBox();
      pictureBox_Resolution.Name = "PIC_Resolution";
      // Starting picture only; the first redraw replaces it with the one for the current unit and
      // resolution.
      pictureBox_Resolution.Image = SYS_Display.imageResource("PIC_RES_Inc_1_0__0_1_Red");
      pictureBox_Resolution.Size = new Size(222, 82);
      pictureBox_Resolution.Location = new Point(158, 368);
      pictureBox_Resolution.Text = "Stretch";
      pictureBox_Resolution.SizeMode = PictureBoxSizeMode.StretchImage;
      pictureBox_Resolution.Visible = true;
      pictureBox_Resolution.MouseDown += new MouseEventHandler(((EVENT_Balance)events).MouseClick);

      // Create the Background picture
      pictureBox_Background = new PictureBox();
      pictureBox_Background.Name = "PIC_Balance";
      pictureBox_Background.Image = SYS_Display.imageResource("PIC_BACKGND_Balance");
      pictureBox_Background.Size = new Size(480, 640);
      pictureBox_Background.Location = new Point(0, 0);
      pictureBox_Background.Text = "Stretch";
      pictureBox_Background.SizeMode = PictureBoxSizeMode.StretchImage;

      // Create the image and control class lookup matracies
      createDictionaries();
    }

    /// <summary>
    /// Method to create the image and control class lookup tables
    /// </summary>
    public void createDictionaries()
    {
      // Built only once; a repeated Add would throw.
      if (controlMatrix == null)
      {
        // Create the control dictionary and add the buttons
        controlMatrix = new Dictionary<string, int>();
        controlMatrix.Clear();
        controlMatrix.Add("Button_Back", 0);
        controlMatrix.Add("Button_Up", 1);
        controlMatrix.Add("Button_Right", 2);
        controlMatrix.Add("Button_Down", 3);
        controlMatrix.Add("Button_Left", 4);
        controlMatrix.Add("Button_Snap", 5);
        controlMatrix.Add("Label_RequestedBalance", 6);
        controlMatrix.Add("Label_Speed", 7);
        controlMatrix.Add("Label_SpeedUnits", 8);
        controlMatrix.Add("PIC_Resolution", 9);
        controlMatrix.Add("PIC_Balance", 10);
      }

      if (imageMatrix == null)
      {
        // Create the image dictionary to resolve PICTURE ressource names
        imageMatrix = new Dictionary<string, string>();
        imageMatrix.Clear();
        // Fine and coarse share one picture for each unit, so a change of resolution alone leaves
        // the picture unchanged. Every unit string and resolution type redraw can produce needs a
        // key here.
        imageMatrix.Add("UnitImage_km/hfine", "PIC_RES_Inc_1_0__0_1_Red");
        imageMatrix.Add("UnitImage_km/hcoarse", "PIC_RES_Inc_1_0__0_1_Red");
        imageMatrix.Add("UnitImage_mphfine", "PIC_RES_Inc_1_0__0_1_Red");
        imageMatrix.Add("UnitImage_mphcoarse", "PIC_RES_Inc_1_0__0_1_Red");
        imageMatrix.Add("UnitImage_rpmfine", "PIC_RES_Inc_50_0__5_0_Red");
        imageMatrix.Add("UnitImage_rpmcoarse", "PIC_RES_Inc_50_0__5_0_Red");
        imageMatrix.Add("UnitImage_%fine", "PIC_RES_Inc_100_0__10_0_Red");
        imageMatrix.Add("UnitImage_%coarse", "PIC_RES_Inc_100_0__10_0_Red");
      }
    }
  }

  /// <summary>
  /// This is a EVENT for MelderaConnect V1.00 where events occure on the MENU RATE
  /// </summary>
  class EVENT_Rate : EVENT_Base
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="DSP"></param>
    public EVENT_Rate(SYS_Display DSP)
    {
      // Set up the class references.
      this.DSP = DSP; 
    }

    /// <summary>
    /// This is an event that happens when you release a key
    /// </summary>
    public override void KeyUp(object sender, KeyEventArgs e)
    {
    }
    /// <summary>
    /// This is an event that happens when you press a key - Down Key
    /// </summary>
    public override void KeyDown(object sender, KeyEventArgs e)
    {
      // Enter acts as Back and the arrow keys mirror the on-screen arrows; Handled is set so these
      // keys go no further. Other keys pass through untouched.
      switch (e.KeyCode)
      {
        case Keys.Enter:          // Enter Key
          activate_BackButton();
          e.Handled = true;
          break;

        case Keys.Up:         // Up Arrow Key
          activate_UpButton();
          e.Handled = true;
          break;

        case Keys.Down:         // Down Arrow Key
          activate_DownButton();
          e.Handled = true;
          break;

        case Keys.Left:         // Left Arrow Key
          activate_LeftButton();
          e.Handled = true;
          break;

        case Keys.Right:         // Right Arrow Key
          activate_RightButton();
          e.Handled = true;
          break;
      }
    }

    /// <summary>
    /// This event triggers when an on-screen button is clicked
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void MouseClick(object sender, EventArgs e)
    {
      // Handle the on-screen menu buttons
      switch (((PictureBox)sender).Name)
      {
        // Dispatch is by control Name, so these strings must match the Names of the clicked
        // controls; any other name is ignored.
        case "Button_Back":
          activate_BackButton();
          break;
        case "Button_Up":
          activate_UpButton();
          break;
        case "Button_Down":
          activate_DownButton();
          break;
        case "Button_Left":
          activate_LeftButton();
          break;
        case "Button_Right":
          activate_RightButton();
          break;
        case "Button_Snap":
          MENU_Base.snapButtonPressed();
          break;
      }
    }

    /// <summary>
    /// Handles the action when the back button has been activated
    /// </summary>
    private void activate_BackButton()
    {
      // Only go back if this menu is the one being shown
      if (DSP.currentMenu == DSP.menuRate)
      {
        // The back image is set before activateMenu, while currentMenu still refers to this menu.
        DSP.currentMenu.setBackButton(true);
        DSP.currentMenu.activateMenu(DSP.lastMenu);
      }
    }

    /// <summary>
    /// Handles the action when the up arrow button has been activated
    /// </summary>
    private void activate_UpButton()
    {
      // Reloads the shared up-arrow timer that the menus pass to setButtonState; the sound plays
      // asynchronously so the handler does not wait for it.
      MENU_Base.UpArrowStateTimer = MENU_Base.BUTTON_TIMER_Reload;
      Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC);
      // Step up to the next large increment
      if (SYS_Data.CMS.requestedRampRate.BaseValue == Math.Ceiling(SYS_Data.CMS.requestedRampRate.BaseValue / SYS_Config.RampRateLargeInc) * SYS_Config.RampRateLargeInc)
      {
        // Have already reached the increment, so go one further
        SYS_Data.CMS.requestedRampRate.SetTo(SYS_Data.CMS.requestedRampRate.WorkingUnits, (Math.Ceiling(SYS_Data.CMS.requestedRampRate.BaseValue / SYS_Config.RampRateLargeInc) * SYS_Config.RampRateLargeInc) + SYS_Config.RampRateLargeInc);
      }
      else
      {
        // Not on a multiple: round up to the next one. With a large increment of 10, 23 becomes
        // 30, while 30 takes the branch above and becomes 40. The test is exact equality on the
        // stored value.
        SYS_Data.CMS.requestedRampRate.SetTo(SYS_Data.CMS.requestedRampRate.WorkingUnits, (Math.Ceiling(SYS_Data.CMS.requestedRampRate.BaseValue / SYS_Config.RampRateLargeInc) * SYS_Config.RampRateLargeInc));
      }
    }

    /// <summary>
    /// Handles the action when the down arrow button has been activated
    /// </summary>
    private void activate_DownButton()
    {
      // Reloads the shared down-arrow timer; the sound plays asynchronously.
      MENU_Base.DownArrowStateTimer = MENU_Base.BUTTON_TIMER_Reload;
      Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC);
      // Step down to the next large increment
      if (SYS_Data.CMS.requestedRampRate.BaseValue == Math.Floor(SYS_Data.CMS.requestedRampRate.BaseValue / SYS_Config.RampRateLargeInc) * SYS_Config.RampRateLargeInc)
      {
        // Have already reached the increment, so go one further
        SYS_Data.CMS.requestedRampRate.SetTo(SYS_Data.CMS.requestedRampRate.WorkingUnits, (Math.Floor(SYS_Data.CMS.requestedRampRate.BaseValue / SYS_Config.RampRateLargeInc) * SYS_Config.RampRateLargeInc) - SYS_Config.RampRateLargeInc);
      }
      else
      {
        // Not on a multiple: round down to it. With a large increment of 10, 23 becomes 20, while
        // 20 takes the branch above and becomes 10.
        SYS_Data.CMS.requestedRampRate.SetTo(SYS_Data.CMS.requestedRampRate.WorkingUnits, (Math.Floor(SYS_Data.CMS.requestedRampRate.BaseValue / SYS_Config.RampRateLargeInc) * SYS_Config.RampRateLargeInc));
      }
    }

    /// <summary>
    /// Handles the action when the left arrow button has been activated
    /// </summary>
    private void activate_LeftButton()
    {
      // Small steps move from the current value without rounding, so a value off the large grid
      // stays off it; with a small increment of 1, 23 becomes 22. The working units are passed
      // back unchanged.
      MENU_Base.LeftArrowStateTimer = MENU_Base.BUTTON_TIMER_Reload;
      Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC);
      // Decrement by the desired amount
      SYS_Data.CMS.requestedRampRate.SetTo(SYS_Data.CMS.requestedRampRate.WorkingUnits, SYS_Data.CMS.requestedRampRate.BaseValue - SYS_Config.RampRateSmallInc);
    }

    /// <summary>
    /// Handles the action when the right arrow button has been activated
    /// </summary>
    private void activate_RightButton()
    {
      // Same as the left arrow in the other direction; with a small increment of 1, 23 becomes 24.
      MENU_Base.RightArrowStateTimer = MENU_Base.BUTTON_TIMER_Reload;
      Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC);
      // Increment by the desired amount
      SYS_Data.CMS.requestedRampRate.SetTo(SYS_Data.CMS.requestedRampRate.WorkingUnits, SYS_Data.CMS.requestedRampRate.BaseValue + SYS_Config.RampRateSmallInc);
    }
  }

}
