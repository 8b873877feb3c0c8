/*
 * Builds the bed-position screen, which plots the actual and target bed positions as indicators on
 * a vertical scale and offers shorten, lengthen and go buttons. create makes the controls and
 * controlMatrix once. draw puts the controls on the form in controlMatrix index order, requests
 * setBed mode and derives the pixel scale from the SYS_Config bed limits. redraw then repeatedly
 * moves the indicators, rewrites their labels and enables or disables the buttons from
 * SYS_Data.DState. old_Actual and old_Target cache the last drawn values, so positions and labels
 * are recomputed only when a value changes.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
#endregion Using Directives

namespace CommandModule
{
    internal class MENU_SetBed : MENU_Base {
        #region Constants
        /// <summary>
        /// The scale runs from Y pixel 50 to 190, a span of 140 that draw divides by the bed length
        /// range. Much of the layout below is written as offsets from these values, and
        /// ScaleStartPosition also serves as the button height.
        /// </summary>
        const int ScaleStartPosition = 50;
        const int ScaleEndPosition = 190;
        #endregion Constants

        #region Types/Enums/Structs
        /// <summary>
        /// Last actual position that was drawn; 0 acts as "nothing drawn", and draw and the unknown
        /// case reset it to that.
        /// </summary>
        private double old_Actual;
        /// <summary>
        /// Y pixel of the actual indicator; it is kept between redraws because it is recomputed
        /// only on change.
        /// </summary>
        private int position_Actual;
        private double old_Target;
        private int position_Target;
        /// <summary>
        /// Pixels per unit of bed length; set in draw from the configured minimum and maximum.
        /// </summary>
        private double scale_Factor;
        #endregion

        #region UI Controls
        private PictureBox pictureBox_Back;
        private PictureBox pictureBox_Shorten;
        private PictureBox pictureBox_Lengthen;
        private PictureBox pictureBox_Go;
        private PictureBox pictureBox_Target;
        private PictureBox pictureBox_Actual;
        private PictureBox pictureBox_Snap;
        private Label label_Target;
        private Label label_Actual;
        private Label label_Speed;
        private Label label_SpeedUnits;

        private PictureBox pictureBox_Background;
        #endregion

        #region Init/Deinit
        public MENU_SetBed(SYS_Display DSP) {
            this.DSP = DSP;
            // events is created before create, which casts it to EVENT_SetBed to attach the
            // handlers.
            events = new EVENT_SetBed(DSP);
            create();
        }
        #endregion

        #region Methods
        #region MENU_Base Implementation
        public override void redraw() {
            setBackButton(false);
            setButtonState(ref MENU_Base.SnapStateTimer, "Button_Snap", "PIC_BUTTON_Snap_DOWN", "PIC_BUTTON_Snap_UP");

            // Actual
            if (SYS_Data.DState.BED_CurrentPosition_OutOfRange == SYS_DynoState.OutOfRangeStates.Unknown)
            {
                // With the actual position unknown, the indicator is parked at 240, 50 px below
                // the scale end. The label shows dashes at (272, 354), and shorten and lengthen
                // are greyed out and disabled.
                position_Actual = ScaleEndPosition + 50;
                label_Actual.Text = " - - -";
                label_Actual.Location = new Point(ScaleEndPosition + 82, ScaleEndPosition + 164);

                this.pictureBox_Shorten.Image.Dispose();
                this.pictureBox_Shorten.Image = SYS_Display.imageResource("PIC_BUTTON_Shorten_OFF");
                this.pictureBox_Shorten.Enabled = false;
                this.pictureBox_Lengthen.Image.Dispose();
                this.pictureBox_Lengthen.Image = SYS_Display.imageResource("PIC_BUTTON_Lengthen_OFF");
                this.pictureBox_Lengthen.Enabled = false;

                // Resetting the cache forces a recompute as soon as a known, nonzero position
                // arrives.
                old_Actual = 0;
            }
            else
            {
                // Positions and labels are recomputed only when the value differs from the last
                // one drawn, so an unchanged position costs nothing on each redraw.
                if (old_Actual != SYS_Data.DState.BED_CurrentPosition)
                {
                    old_Actual = SYS_Data.DState.BED_CurrentPosition;

                    switch (SYS_Data.DState.BED_CurrentPosition_OutOfRange)
                    {
                        // Out-of-range values are pinned to the nearest end of the scale instead
                        // of being mapped.
                        case SYS_DynoState.OutOfRangeStates.Above:
                            position_Actual = ScaleEndPosition;
                            break;
                        case SYS_DynoState.OutOfRangeStates.Below:
                            position_Actual = ScaleStartPosition;
                            break;
                        default:
                            // Linear mapping: with BedLength_Min 2.0 and BedLength_Max 4.0,
                            // scale_Factor is 140 / 2 = 70, so a position of 3.0 gives 50 +
                            // (int)(1.0 * 70) = 120. The cast truncates toward zero.
                            position_Actual = ScaleStartPosition + (int)((SYS_Data.DState.BED_CurrentPosition - SYS_Config.BedLength_Min) * scale_Factor);
                            break;
                    }

                    // The invariant culture keeps '.' as the separator on any locale, so this test
                    // reliably finds the decimal point.
                    if (SYS_Data.DState.BED_CurrentPosition.ToString(CultureInfo.InvariantCulture).IndexOf('.') == -1)
                    {
                        // Whole numbers print without a point, so 3 becomes "3.000".
                        label_Actual.Text = SYS_Data.DState.BED_CurrentPosition.ToString(CultureInfo.InvariantCulture) + ".000";
                    }
                    else
                    {
                        // PadRight to 5 characters gives three decimals when the whole part has
                        // one digit: "3.5" becomes "3.500" and "3.25" becomes "3.250". Strings
                        // that are already 5 or more characters long, such as "3.1234" or "12.5",
                        // are left as they are.
                        label_Actual.Text = SYS_Data.DState.BED_CurrentPosition.ToString(CultureInfo.InvariantCulture).PadRight(5, '0');
                    }
                    // The label sits at x 272, with its top 6 px below the indicator's top, which
                    // redraw places at position_Actual - 32.
                    label_Actual.Location = new Point(ScaleEndPosition + 82, position_Actual - 26);
                }

                // Shorten and lengthen are enabled only while no wheelbase update is requested;
                // otherwise they keep their previous state. In this state their images are
                // reloaded on every redraw.
                if (SYS_Data.CMS.requestedMode.WheelbaseUpdateRequested == SYS_ModeUnit.SYS_WheelbaseUpdateMode.Update_Disabled)
                {
                    this.pictureBox_Shorten.Image.Dispose();
                    this.pictureBox_Shorten.Image = SYS_Display.imageResource("PIC_BUTTON_Shorten_UP");
                    this.pictureBox_Shorten.Enabled = true;
                    this.pictureBox_Lengthen.Image.Dispose();
                    this.pictureBox_Lengthen.Image = SYS_Display.imageResource("PIC_BUTTON_Lengthen_UP");
                    this.pictureBox_Lengthen.Enabled = true;
                }
            }
            // The indicator is moved on every redraw, including the unknown case, so the parked
            // position takes effect at once. The 32 px offset is half of its 64 px height, which
            // centres it on the value.
            pictureBox_Actual.Location = new Point(ScaleEndPosition + 24, position_Actual - 32);

            // Target
            if (SYS_Data.DState.PC_TargetPosition == 0)
            {
                // A target of exactly 0 counts as no target: the marker is parked at 240, dashes
                // are shown and Go is disabled. label_Target's location never changes.
                position_Target = ScaleEndPosition + 50;
                label_Target.Text = " - - -";

                this.pictureBox_Go.Image.Dispose();
                this.pictureBox_Go.Image = SYS_Display.imageResource("PIC_BUTTON_Go_OFF");
                this.pictureBox_Go.Enabled = false;

                old_Target = 0;
            }
            else
            {
                if (old_Target != SYS_Data.DState.PC_TargetPosition)
                {
                    old_Target = SYS_Data.DState.PC_TargetPosition;

                    // Same mapping as for the actual position but without clamping; with the 2.0
                    // to 4.0 example, a target of 3.5 gives 50 + 105 = 155.
                    position_Target = ScaleStartPosition +(int)((SYS_Data.DState.PC_TargetPosition - SYS_Config.BedLength_Min) * scale_Factor);

                    if (SYS_Data.DState.PC_TargetPosition.ToString(CultureInfo.InvariantCulture).IndexOf('.') == -1)
                    {
                        label_Target.Text = SYS_Data.DState.PC_TargetPosition.ToString(CultureInfo.InvariantCulture) + ".000";
                    }
                    else
                    {
                        label_Target.Text = SYS_Data.DState.PC_TargetPosition.ToString(CultureInfo.InvariantCulture).PadRight(5, '0');
                    }
                }

                // Go follows the same wheelbase update rule as shorten and lengthen.
                if (SYS_Data.CMS.requestedMode.WheelbaseUpdateRequested == SYS_ModeUnit.SYS_WheelbaseUpdateMode.Update_Disabled)
                {
                    this.pictureBox_Go.Image.Dispose();
                    this.pictureBox_Go.Image = SYS_Display.imageResource("PIC_BUTTON_Go_UP");
                    this.pictureBox_Go.Enabled = true;
                }
            }
            // The target marker sits at x 128, left of the actual marker at x 214; both are
            // centred vertically on their positions.
            pictureBox_Target.Location = new Point(ScaleEndPosition - 62, position_Target - 32);

            // Speed
            label_Speed.Text = SYS_Data.DState.PIT_ControllerSpeed.ToString();
            // The speed and its units are rewritten on every redraw, with no change check.
            label_SpeedUnits.Text = "[" + SYS_Data.DState.PIT_ControllerSpeed.GetUnitString() + "]";
        }

        public override void moveCursor() {
            // controlMatrix index 0 is the back button, so the keyboard focus always rests there.
            DSP.mainForm.Controls[this.controlMatrix["Button_Back"]].Focus();
        }

        public override void draw() {
            MainForm mainForm = DSP.mainForm;

            // Clear Form
            mainForm.Controls.Clear();

            // Set state of Snap Button
            if ((this.pictureBox_Snap != null) && (this.pictureBox_Snap.Image != null))
            {
                // Puts the snap button back to its UP image, so a pressed image from an earlier
                // visit is not shown.
                this.pictureBox_Snap.Image.Dispose();
                this.pictureBox_Snap.Image = SYS_Display.imageResource("PIC_BUTTON_Snap_UP");
            }

            // Add UI Controls to Form
            mainForm.Controls.Add(this.pictureBox_Back);
            // Together with the back button added just before, this order gives Controls indexes 0
            // to 11, which must match controlMatrix. The background is added last, so it stays
            // behind the rest.
            mainForm.Controls.Add(this.pictureBox_Shorten);
            mainForm.Controls.Add(this.pictureBox_Lengthen);
            mainForm.Controls.Add(this.pictureBox_Go);
            mainForm.Controls.Add(this.pictureBox_Target);
            mainForm.Controls.Add(this.pictureBox_Actual);
            mainForm.Controls.Add(this.pictureBox_Snap);
            mainForm.Controls.Add(this.label_Target);
            mainForm.Controls.Add(this.label_Actual);
            mainForm.Controls.Add(this.label_Speed);
            mainForm.Controls.Add(this.label_SpeedUnits);
            mainForm.Controls.Add(this.pictureBox_Background);

            // Showing this screen is what sets the requested mode to setBed.
            SYS_Data.CMS.requestedMode.Mode = CommandModule.UNITS_Mode.setBed;

            // 140 is ScaleEndPosition - ScaleStartPosition. The factor is recomputed on each draw,
            // so new configured bed limits apply the next time the screen is shown.
            scale_Factor = 140.0 / (SYS_Config.BedLength_Max - SYS_Config.BedLength_Min);
            // Zeroing both caches makes the first redraw after draw compute positions and labels
            // for any nonzero value.
            old_Actual = 0;
            old_Target = 0;
        }
        #endregion

        #region Form Controls Creation
        public override void create() {
            this.pictureBox_Back = new PictureBox();
            this.pictureBox_Back.Name = "Button_Back";
            this.pictureBox_Back.Image = SYS_Display.imageResource("PIC_BUTTON_Back_UP_Comms");
            this.pictureBox_Back.Size = new Size(124, 114);
            // 00 is simply the integer 0.
            this.pictureBox_Back.Location = new System.Drawing.Point(00, 526);
            this.pictureBox_Back.Text = "Stretch";
            this.pictureBox_Back.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox_Back.Visible = true;
            this.pictureBox_Back.MouseDown += new MouseEventHandler(((EVENT_SetBed)this.events).MouseClick);

            this.pictureBox_Shorten = new PictureBox();
            this.pictureBox_Shorten.Name = "Button_Shorten";
            // Starts greyed out and disabled; redraw enables it once a position is known.
            this.pictureBox_Shorten.Image = SYS_Display.imageResource("PIC_BUTTON_Shorten_OFF");
            this.pictureBox_Shorten.Size = new Size(100, ScaleStartPosition);
            // Shorten sits at (368, 252), lengthen at (368, 342) and go at (368, 446), each 100 x
            // 50.
            this.pictureBox_Shorten.Location = new Point(ScaleEndPosition + 178, ScaleEndPosition + 62);
            this.pictureBox_Shorten.Text = "Stretch";
            this.pictureBox_Shorten.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox_Shorten.Visible = true;
            this.pictureBox_Shorten.Enabled = false;
            // Shorten, lengthen and go get separate MouseDown and MouseUp handlers, so
            // EVENT_SetBed sees both press and release. The other controls hook only MouseDown, to
            // MouseClick.
            this.pictureBox_Shorten.MouseDown += new MouseEventHandler(((EVENT_SetBed)this.events).MouseDown);
            this.pictureBox_Shorten.MouseUp += new MouseEventHandler(((EVENT_SetBed)this.events).MouseUp);

            this.pictureBox_Lengthen = new PictureBox();
            this.pictureBox_Lengthen.Name = "Button_Lengthen";
            this.pictureBox_Lengthen.Image = SYS_Display.imageResource("PIC_BUTTON_Lengthen_OFF");
            this.pictureBox_Lengthen.Size = new Size(100, ScaleStartPosition);
            this.pictureBox_Lengthen.Location = new Point(ScaleEndPosition + 178, ScaleEndPosition + 152);
            this.pictureBox_Lengthen.Text = "Stretch";
            this.pictureBox_Lengthen.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox_Lengthen.Visible = true;
            this.pictureBox_Lengthen.Enabled = false;
            this.pictureBox_Lengthen.MouseDown += new MouseEventHandler(((EVENT_SetBed)this.events).MouseDown);
            this.pictureBox_Lengthen.MouseUp += new MouseEventHandler(((EVENT_SetBed)this.events).MouseUp);

            this.pictureBox_Go = new PictureBox();
            this.pictureBox_Go.Name = "Button_Go";
            this.pictureBox_Go.Image = SYS_Display.imageResource("PIC_BUTTON_Go_OFF");
            this.pictureBox_Go.Size = new Size(100, ScaleStartPosition);
            this.pictureBox_Go.Location = new Point(ScaleEndPosition + 178, ScaleEndPosition + 256);
            this.pictureBox_Go.Text = "Stretch";
            this.pictureBox_Go.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox_Go.Visible = true;
            this.pictureBox_Go.Enabled = false;
            this.pictureBox_Go.MouseDown += new MouseEventHandler(((EVENT_SetBed)this.events).MouseDown);
            this.pictureBox_Go.MouseUp += new MouseEventHandler(((EVENT_SetBed)this.events).MouseUp);

            // Target
            this.pictureBox_Target = new PictureBox();
            this.pictureBox_Target.Name = "Button_Target";
            this.pictureBox_Target.Image = SYS_Display.imageResource("PIC_SETBED_Indicator_Target");
            this.pictureBox_Target.Size = new Size(58, 64);
            // Starting spot only; redraw moves both markers to their computed positions.
            this.pictureBox_Target.Location = new Point(ScaleEndPosition - 58, ScaleEndPosition + 158);
            this.pictureBox_Target.Text = "Stretch";
            this.pictureBox_Target.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox_Target.Visible = true;
            this.pictureBox_Target.MouseDown += new MouseEventHandler(((EVENT_SetBed)this.events).MouseClick);

            // Actual
            this.pictureBox_Actual = new PictureBox();
            this.pictureBox_Actual.Name = "Button_Actual";
            this.pictureBox_Actual.Image = SYS_Display.imageResource("PIC_SETBED_Indicator_Actual");
            this.pictureBox_Actual.Size = new Size(58, 64);
            this.pictureBox_Actual.Location = new Point(ScaleEndPosition + 24, ScaleEndPosition + 158);
            this.pictureBox_Actual.Text = "Stretch";
            this.pictureBox_Actual.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox_Actual.Visible = true;
            this.pictureBox_Actual.MouseDown += new MouseEventHandler(((EVENT_SetBed)this.events).MouseClick);

            // Snap
            this.pictureBox_Snap = new PictureBox();
            this.pictureBox_Snap.Name = "Button_Snap";
            this.pictureBox_Snap.Image = SYS_Display.imageResource("PIC_BUTTON_Snap_UP");
            this.pictureBox_Snap.Size = new Size(152, 36);
            // ScaleEndPosition + 370 puts the snap button at y 560, the same spot it has on the
            // brake screen.
            this.pictureBox_Snap.Location = new Point(328, ScaleEndPosition + 370);
            this.pictureBox_Snap.Text = "Stretch";
            this.pictureBox_Snap.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox_Snap.Visible = true;
            this.pictureBox_Snap.MouseDown += new MouseEventHandler(((EVENT_SetBed)this.events).MouseClick);

            // Target Label
            this.label_Target = new Label();
            this.label_Target.Name = "Label_Target";
            this.label_Target.Text = " - - -";
            this.label_Target.Size = new Size(120, 60);
            // label_Target keeps this position of (140, 440); redraw changes only its text.
            this.label_Target.Location = new Point(ScaleEndPosition - 50, ScaleEndPosition + 250);
            this.label_Target.TextAlign = ContentAlignment.TopLeft;
            this.label_Target.Font = new Font("Courier New", 18, FontStyle.Regular);
            this.label_Target.BackColor = Color.FromArgb(176, 176, 176);
            this.label_Target.ForeColor = Color.Black;

            // Actual Label
            this.label_Actual = new Label();
            this.label_Actual.Name = "Label_Actual";
            this.label_Actual.Text = " - - -";
            this.label_Actual.Size = new Size(100, 52);
            // The starting location is (272, 380); redraw moves label_Actual next to the actual
            // indicator.
            this.label_Actual.Location = new Point(ScaleEndPosition + 82, ScaleEndPosition + 190);
            this.label_Actual.TextAlign = ContentAlignment.TopLeft;
            this.label_Actual.Font = new Font("Courier New", 14, FontStyle.Regular);
            this.label_Actual.BackColor = Color.FromArgb(176, 176, 176);
            this.label_Actual.ForeColor = Color.Black;

            // Speed Units
            this.label_Speed = new Label();
            this.label_Speed.Name = "Label_Speed";
            this.label_Speed.Text = SYS_Data.DState.PIT_ControllerSpeed.ToString();
            this.label_Speed.Size = new Size(120, 32);
            // The speed label at (146, 608) and the units label at (346, 596) sit at the same
            // spots as on the brake screen.
            this.label_Speed.Location = new Point(ScaleEndPosition - 44, ScaleEndPosition + 418);
            this.label_Speed.TextAlign = ContentAlignment.TopRight;
            this.label_Speed.Font = new Font("Courier New", 12, FontStyle.Regular);
            this.label_Speed.BackColor = Color.Black;
            this.label_Speed.ForeColor = Color.White;

            this.label_SpeedUnits = new Label();
            this.label_SpeedUnits.Name = "Label_SpeedUnits";
            this.label_SpeedUnits.Text = "[" + SYS_Data.DState.PIT_ControllerSpeed.GetUnitString() + "]";
            this.label_SpeedUnits.Size = new Size(120, 38);
            this.label_SpeedUnits.Location = new Point(ScaleEndPosition + 156, ScaleEndPosition + 406);
            this.label_SpeedUnits.TextAlign = ContentAlignment.TopCenter;
            this.label_SpeedUnits.Font = new Font("FFX Rounded Light", 13, FontStyle.Regular);
            this.label_SpeedUnits.BackColor = Color.Black;
            this.label_SpeedUnits.ForeColor = Color.LightGray;

            // Background
            this.pictureBox_Background = new PictureBox();
            this.pictureBox_Background.Name = "PIC_SetBed";
            this.pictureBox_Background.Image = SYS_Display.imageResource("PIC_BACKGND_SetBed");
            this.pictureBox_Background.Size = new Size(480, 640);
            this.pictureBox_Background.Location = new System.Drawing.Point(0, 0);
            this.pictureBox_Background.Text = "Stretch";
            this.pictureBox_Background.SizeMode = PictureBoxSizeMode.StretchImage;

            // Nothing in create reads the dictionaries, so building them after the controls is
            // harmless.
            createDictionaries();
        }

        #region Init/Deinit
        #endregion
        #region Methods
        public void createDictionaries() {
            // The map is built once, while it is null; later calls keep it unchanged.
            if (this.controlMatrix == null) {
                this.controlMatrix = new Dictionary<string, int>();
                this.controlMatrix.Clear();
                this.controlMatrix.Add("Button_Back", 0);
                this.controlMatrix.Add("Button_Shorten", 1);
                this.controlMatrix.Add("Button_Lengthen", 2);
                this.controlMatrix.Add("Button_Go", 3);
                this.controlMatrix.Add("Button_Target", 4);
                this.controlMatrix.Add("Button_Actual", 5);
                this.controlMatrix.Add("Button_Snap", 6);
                this.controlMatrix.Add("Label_Target", 7);
                this.controlMatrix.Add("Label_Actual", 8);
                this.controlMatrix.Add("Label_Speed", 9);
                this.controlMatrix.Add("Label_SpeedUnits", 10);
                // Index 11 is the background, the last control draw adds.
                this.controlMatrix.Add("PIC_SetBed", 11);
            }

            // This screen adds no image entries, so imageMatrix stays empty.
            if (this.imageMatrix == null) {
                this.imageMatrix = new Dictionary<string, string>();
                this.imageMatrix.Clear();
            }
        }
        #endregion
        #region Events
        #endregion
        #endregion
        #endregion
    }
}
