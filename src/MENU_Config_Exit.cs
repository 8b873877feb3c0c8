/*
 * Builds and runs one screen page: a 20-key keypad, a column of four navigation buttons, Back and
 * Snap buttons, an entry label and a speed readout, all shown as PictureBox images that are
 * swapped by state. create builds every control once and subscribes each button's MouseDown to the
 * events object, then createDictionaries fills controlMatrix and imageMatrix. controlMatrix maps a
 * control name to its Controls index and a name plus direction to a neighbour index; imageMatrix
 * maps a name plus Up, Off or Down to an image resource. draw clears the main form, adds the
 * controls back in the exact order controlMatrix assumes, resets images, puts the cursor on Exit
 * and resets inputString and the per-key counters. redraw then refreshes button images and labels
 * from that state and shared data, and moveCursor repaints the previous and new cursor buttons
 * after currentButton changes. draw must run before redraw or moveCursor, and both of those look
 * images up through DSP.currentMenu.
 */
namespace CommandModule {
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Drawing;

    /// <summary>
    /// Configuration Menu used to Exit Application
    /// </summary>
    class MENU_Config_Exit : MENU_Base
    {
        /// <summary>
        /// Text entered so far. redraw copies it into the entry label on every call, and draw
        /// empties it each time the page is shown.
        /// </summary>
        public string inputString = "";
        /// <summary>
        /// Button that held the cursor before the last move. moveCursor repaints it with its Off
        /// image and then sets it to currentButton. draw starts it equal to currentButton, so the
        /// first moveCursor call always has a valid previous button.
        /// </summary>
        public PictureBox oldButton;
        /// <summary>
        /// Button that holds the cursor; it must already point at the new target when moveCursor
        /// runs. redraw compares its Name with each keypad control to choose that key's Up image.
        /// draw sets it to the Exit button, which lies outside the index range redraw scans, so
        /// right after draw no keypad key takes the Up branch.
        /// </summary>
        public PictureBox currentButton;
        /// <summary>
        /// One byte counter per Controls index, created in draw with 21 slots so indices 1 to 20
        /// line up with the twenty keypad buttons; slot 0, the entry label, is never touched. Each
        /// slot is passed by ref to setButtonState, which can change it, and redraw treats a value
        /// above 1 as pressed. It is null until draw runs.
        /// </summary>
        public byte[] NavKeyDownTimer;
        /// <summary>
        /// Call counter that limits the keypad repaint in redraw to every second call.
        /// </summary>
        int redrawTimer = 0;

        /// <summary>
        /// Controls below are built once in create and re-added on every draw; the order in which
        /// draw adds them fixes the Controls indices recorded in controlMatrix.
        /// </summary>
        private Label label_TextExit;
        PictureBox pictureBox_NavKey1;
        PictureBox pictureBox_NavKey2;
        PictureBox pictureBox_NavKey3;
        PictureBox pictureBox_NavKey4;
        PictureBox pictureBox_NavKey5;
        PictureBox pictureBox_NavKey6;
        PictureBox pictureBox_NavKey7;
        PictureBox pictureBox_NavKey8;
        PictureBox pictureBox_NavKey9;
        PictureBox pictureBox_NavKeyStar;
        PictureBox pictureBox_NavKey0;
        PictureBox pictureBox_NavKeyHash;
        PictureBox pictureBox_NavKeyA;
        PictureBox pictureBox_NavKeyB;
        PictureBox pictureBox_NavKeyC;
        PictureBox pictureBox_NavKeyD;
        PictureBox pictureBox_NavKeyE;
        PictureBox pictureBox_NavKeyF;
        PictureBox pictureBox_NavKeyDel;
        PictureBox pictureBox_NavKeyOk;
        PictureBox pictureBox_NavKeySetup01;
        PictureBox pictureBox_NavKeySetup02;
        PictureBox pictureBox_NavKeySetup03;
        PictureBox pictureBox_NavKeyExit;

        /// <summary>
        /// Back and Snap use fixed resource names instead of imageMatrix entries. Snap's pressed
        /// state comes from the static MENU_Base.SnapStateTimer rather than from NavKeyDownTimer.
        /// </summary>
        PictureBox pictureBox_Back;
        PictureBox pictureBox_Snap;

        /// <summary>
        /// Readout of SYS_Data.DState.PIT_ControllerSpeed and its unit string. Both are set once in
        /// create and refreshed on every redraw.
        /// </summary>
        Label label_Speed;
        Label label_SpeedUnits;

        /// <summary>
        /// Full-page 480 by 640 image. draw adds it last, so it gets the highest index and sits
        /// behind every other control.
        /// </summary>
        PictureBox pictureBox_Background;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="DSP">Reference to the SYS_Display Object</param>
        public MENU_Config_Exit(SYS_Display DSP) {
            // DSP gives draw, redraw and moveCursor their access to mainForm and currentMenu.
            this.DSP = DSP;
            // events must exist before create runs, because create casts it to EVENT_Config_Exit
            // to subscribe every button's MouseDown; with create first, that cast would meet a
            // null reference.
            this.events = new EVENT_Config_Exit(DSP);
            // create only builds controls and maps; nothing appears on the form until draw adds
            // the controls.
            create();
        }

        /// <summary>
        /// Called repeatedly while the page is shown. It swaps button images and label text from
        /// current state without adding or removing controls, and it finds the labels and keypad
        /// keys by the Controls indices that draw established.
        /// </summary>
        public override void redraw() {
            // Redraw the state of the NavSwitch button
            redrawTimer++;
            // Throttle trace: the counter goes 0 to 1 on the first call, which skips the block,
            // then 1 to 2 on the second, which repaints and resets to 0. The keypad therefore
            // repaints on calls 2, 4, 6 and so on, while Snap and the labels below refresh on
            // every call.
            if (redrawTimer > 1) {
                this.redrawTimer = 0;
                // The loop runs from 1 to Length minus 1, that is 1 to 20, which covers the keypad
                // keys NavKey1 through NavKeyOk in draw's add order. Index 0, the entry label, is
                // skipped, and so is everything from 21 up: the navigation column, Back, Snap, the
                // labels and the background.
                for (int i = 1; i < NavKeyDownTimer.Length; i++) {
                    // Three cases choose the last image argument: the key under the cursor gets
                    // its Up image, another key whose counter is above 1 gets Down, and any other
                    // key gets Off. The third argument is always the key's Down image. Example:
                    // with the cursor on NavKey5 at index 5, the lookup is Button_NavKey5Up, which
                    // gives PIC_BUTTON_Config_Key5_UP.
                    if (currentButton.Name == DSP.mainForm.Controls[i].Name) {
                        setButtonState(ref NavKeyDownTimer[i],
                            DSP.mainForm.Controls[i].Name, 
                            DSP.currentMenu.imageMatrix[DSP.mainForm.Controls[i].Name + "Down"],
                            DSP.currentMenu.imageMatrix[currentButton.Name + "Up"]);
                    } else if (NavKeyDownTimer[i] > 1) {
                            // Key not under the cursor whose counter is above 1: both image
                            // arguments are Down, so whichever one setButtonState uses, the key
                            // shows its Down image.
                            setButtonState(ref NavKeyDownTimer[i],
                                DSP.mainForm.Controls[i].Name, 
                                DSP.currentMenu.imageMatrix[DSP.mainForm.Controls[i].Name + "Down"],
                                DSP.currentMenu.imageMatrix[DSP.mainForm.Controls[i].Name + "Down"]);
                    } else {
                        // Key not under the cursor with a counter of 0 or 1: its resting image is
                        // Off.
                        setButtonState(ref NavKeyDownTimer[i],
                            DSP.mainForm.Controls[i].Name, 
                            DSP.currentMenu.imageMatrix[DSP.mainForm.Controls[i].Name + "Down"],
                            DSP.currentMenu.imageMatrix[DSP.mainForm.Controls[i].Name + "Off"]);
                    }
                }
            }
            // Redraw the state of the Snap Button
            this.setBackButton(false);
            // Snap is found by the name Button_Snap and driven by the shared static
            // SnapStateTimer, so its counter is not reset by draw's fresh NavKeyDownTimer array.
            this.setButtonState(ref MENU_Base.SnapStateTimer,
                "Button_Snap", "PIC_BUTTON_Snap_DOWN", "PIC_BUTTON_Snap_UP");
            // Redraw the state of the Command Text
            DSP.mainForm.Controls[controlMatrix["Label_TextExit"]].Text = this.inputString;
            // These lookups use controlMatrix indices 27 and 28, so they depend on draw's add
            // order. The speed value is read from SYS_Data again on every call rather than being
            // kept in this menu.
            DSP.mainForm.Controls[controlMatrix["Label_Speed"]].Text =
                SYS_Data.DState.PIT_ControllerSpeed.ToString();
            // The unit string is wrapped in square brackets; a unit string X appears as [X].
            DSP.mainForm.Controls[controlMatrix["Label_SpeedUnits"]].Text =
                "[" + SYS_Data.DState.PIT_ControllerSpeed.GetUnitString() + "]";
        }

        /// <summary>
        /// Paints a cursor move: the previous button goes to Off and the new one to Up, the new one
        /// gets input focus, and it is recorded as the previous button for the next move. If
        /// oldButton and currentButton are the same control, it is first set to Off and then at
        /// once replaced by Up, so the net result is Up. Any button used here needs Off and Up
        /// entries in DSP.currentMenu.imageMatrix, or the lookup throws KeyNotFoundException; Back
        /// and Snap have no such entries.
        /// </summary>
        public override void moveCursor() {
            // Redraw the Old button
            if (oldButton.Image != null) { oldButton.Image.Dispose(); }
            // The old Image is disposed first so its bitmap is released before the PictureBox gets
            // a new one. The lookup goes through DSP.currentMenu, so this menu must be the current
            // one.
            oldButton.Image = SYS_Display.imageResource(DSP.currentMenu.imageMatrix[oldButton.Name + "Off"]);
            // Redraw the Current Button
            if (currentButton.Image != null) { currentButton.Image.Dispose(); }
            currentButton.Image = SYS_Display.imageResource(DSP.currentMenu.imageMatrix[currentButton.Name + "Up"]);
            // Focus gives input focus to the highlighted button, which keeps focus in step with
            // the drawn cursor.
            currentButton.Focus();
            // This runs only after both repaints, so the Off repaint above is applied to the
            // button that was left and not to the new one.
            this.oldButton = this.currentButton;
        }

        /// <summary>
        /// Shows this page from scratch and resets its state. It must run before redraw or
        /// moveCursor, because it creates NavKeyDownTimer and sets currentButton and oldButton,
        /// which both of those dereference.
        /// </summary>
        public override void draw() {
            MainForm mainForm = DSP.mainForm;
            // Clearing removes the previous page's controls, so indices start again at 0 for the
            // adds below. The controls built in create are reused on every draw and are not
            // rebuilt.
            mainForm.Controls.Clear();
            // On the first draw after create, Snap already holds its Up image; on later draws this
            // swaps out whatever image redraw left on it. The null checks cover a control or image
            // that was never set.
            if (pictureBox_Snap != null && pictureBox_Snap.Image != null) {
                pictureBox_Snap.Image.Dispose();
                pictureBox_Snap.Image = SYS_Display.imageResource("PIC_BUTTON_Snap_UP");
            }
            
            // The add order below sets each control's index in mainForm.Controls and must match
            // the numbers in controlMatrix: entry label 0; keypad 1 to 20 (1 to 9, Star, 0, Hash,
            // A to F, Del, Ok); navigation column 21 to 24; Back 25; Snap 26; speed labels 27 and
            // 28; background 29. Changing the order without renumbering controlMatrix sends
            // redraw, the label updates and cursor lookups to the wrong controls.
            mainForm.Controls.Add(label_TextExit);
            mainForm.Controls.Add(pictureBox_NavKey1);
            mainForm.Controls.Add(pictureBox_NavKey2);
            mainForm.Controls.Add(pictureBox_NavKey3);
            mainForm.Controls.Add(pictureBox_NavKey4);
            mainForm.Controls.Add(pictureBox_NavKey5);
            mainForm.Controls.Add(pictureBox_NavKey6);
            mainForm.Controls.Add(pictureBox_NavKey7);
            mainForm.Controls.Add(pictureBox_NavKey8);
            mainForm.Controls.Add(pictureBox_NavKey9);
            mainForm.Controls.Add(pictureBox_NavKeyStar);
            mainForm.Controls.Add(pictureBox_NavKey0);
            mainForm.Controls.Add(pictureBox_NavKeyHash);
            mainForm.Controls.Add(pictureBox_NavKeyA);
            mainForm.Controls.Add(pictureBox_NavKeyB);
            mainForm.Controls.Add(pictureBox_NavKeyC);
            mainForm.Controls.Add(pictureBox_NavKeyD);
            mainForm.Controls.Add(pictureBox_NavKeyE);
            mainForm.Controls.Add(pictureBox_NavKeyF);
            mainForm.Controls.Add(pictureBox_NavKeyDel);
            mainForm.Controls.Add(pictureBox_NavKeyOk);
            mainForm.Controls.Add(pictureBox_NavKeySetup01);
            mainForm.Controls.Add(pictureBox_NavKeySetup02);
            mainForm.Controls.Add(pictureBox_NavKeySetup03);
            mainForm.Controls.Add(pictureBox_NavKeyExit);

            mainForm.Controls.Add(pictureBox_Back);
            mainForm.Controls.Add(pictureBox_Snap);

            mainForm.Controls.Add(label_Speed);
            mainForm.Controls.Add(label_SpeedUnits);

            // Added last, the background gets the highest index, which in Windows Forms puts it at
            // the back of the z-order so it does not hide the buttons.
            mainForm.Controls.Add(pictureBox_Background);

            // Set buttons to initial visual state
            if (pictureBox_NavKeySetup01.Image != null) { pictureBox_NavKeySetup01.Image.Dispose(); }
            pictureBox_NavKeySetup01.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup01_OFF");
            if (pictureBox_NavKeySetup02.Image != null) { pictureBox_NavKeySetup02.Image.Dispose(); }
            pictureBox_NavKeySetup02.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup02_OFF");
            if (pictureBox_NavKeySetup03.Image != null) { pictureBox_NavKeySetup03.Image.Dispose(); }
            pictureBox_NavKeySetup03.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup03_OFF");
            if (pictureBox_NavKeyExit.Image != null) { pictureBox_NavKeyExit.Image.Dispose(); }
            // Exit is the only button set to Up here, which matches the cursor being placed on it
            // a few lines below.
            pictureBox_NavKeyExit.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavExit_UP");
            if (pictureBox_NavKey1.Image != null) { pictureBox_NavKey1.Image.Dispose(); }
            pictureBox_NavKey1.Image = SYS_Display.imageResource("PIC_BUTTON_Config_Key1_OFF");
            if (pictureBox_NavKey2.Image != null) { pictureBox_NavKey2.Image.Dispose(); }
            pictureBox_NavKey2.Image = SYS_Display.imageResource("PIC_BUTTON_Config_Key2_OFF");
            if (pictureBox_NavKey3.Image != null) { pictureBox_NavKey3.Image.Dispose(); }
            pictureBox_NavKey3.Image = SYS_Display.imageResource("PIC_BUTTON_Config_Key3_OFF");
            if (pictureBox_NavKey4.Image != null) { pictureBox_NavKey4.Image.Dispose(); }
            pictureBox_NavKey4.Image = SYS_Display.imageResource("PIC_BUTTON_Config_Key4_OFF");
            if (pictureBox_NavKey5.Image != null) { pictureBox_NavKey5.Image.Dispose(); }
            pictureBox_NavKey5.Image = SYS_Display.imageResource("PIC_BUTTON_Config_Key5_OFF");
            if (pictureBox_NavKey6.Image != null) { pictureBox_NavKey6.Image.Dispose(); }
            pictureBox_NavKey6.Image = SYS_Display.imageResource("PIC_BUTTON_Config_Key6_OFF");
            if (pictureBox_NavKey7.Image != null) { pictureBox_NavKey7.Image.Dispose(); }
            pictureBox_NavKey7.Image = SYS_Display.imageResource("PIC_BUTTON_Config_Key7_OFF");
            if (pictureBox_NavKey8.Image != null) { pictureBox_NavKey8.Image.Dispose(); }
            pictureBox_NavKey8.Image = SYS_Display.imageResource("PIC_BUTTON_Config_Key8_OFF");
            if (pictureBox_NavKey9.Image != null) { pictureBox_NavKey9.Image.Dispose(); }
            pictureBox_NavKey9.Image = SYS_Display.imageResource("PIC_BUTTON_Config_Key9_OFF");
            if (pictureBox_NavKey0.Image != null) { pictureBox_NavKey0.Image.Dispose(); }
            pictureBox_NavKey0.Image = SYS_Display.imageResource("PIC_BUTTON_Config_Key0_OFF");
            if (pictureBox_NavKeyA.Image != null) { pictureBox_NavKeyA.Image.Dispose(); }
            pictureBox_NavKeyA.Image = SYS_Display.imageResource("PIC_BUTTON_Config_KeyA_OFF");
            if (pictureBox_NavKeyB.Image != null) { pictureBox_NavKeyB.Image.Dispose(); }
            pictureBox_NavKeyB.Image = SYS_Display.imageResource("PIC_BUTTON_Config_KeyB_OFF");
            if (pictureBox_NavKeyC.Image != null) { pictureBox_NavKeyC.Image.Dispose(); }
            pictureBox_NavKeyC.Image = SYS_Display.imageResource("PIC_BUTTON_Config_KeyC_OFF");
            if (pictureBox_NavKeyD.Image != null) { pictureBox_NavKeyD.Image.Dispose(); }
            pictureBox_NavKeyD.Image = SYS_Display.imageResource("PIC_BUTTON_Config_KeyD_OFF");
            if (pictureBox_NavKeyE.Image != null) { pictureBox_NavKeyE.Image.Dispose(); }
            pictureBox_NavKeyE.Image = SYS_Display.imageResource("PIC_BUTTON_Config_KeyE_OFF");
            if (pictureBox_NavKeyF.Image != null) { pictureBox_NavKeyF.Image.Dispose(); }
            pictureBox_NavKeyF.Image = SYS_Display.imageResource("PIC_BUTTON_Config_KeyF_OFF");
            if (pictureBox_NavKeyHash.Image != null) { pictureBox_NavKeyHash.Image.Dispose(); }
            pictureBox_NavKeyHash.Image = SYS_Display.imageResource("PIC_BUTTON_Config_KeyHash_OFF");
            if (pictureBox_NavKeyStar.Image != null) { pictureBox_NavKeyStar.Image.Dispose(); }
            pictureBox_NavKeyStar.Image = SYS_Display.imageResource("PIC_BUTTON_Config_KeyStar_OFF");
            if (pictureBox_NavKeyOk.Image != null) { pictureBox_NavKeyOk.Image.Dispose(); }
            pictureBox_NavKeyOk.Image = SYS_Display.imageResource("PIC_BUTTON_Config_KeyOk_OFF");
            if (pictureBox_NavKeyDel.Image != null) { pictureBox_NavKeyDel.Image.Dispose(); }
            pictureBox_NavKeyDel.Image = SYS_Display.imageResource("PIC_BUTTON_Config_KeyDel_OFF");

            // controlMatrix gives index 24 for Button_NavExit. The lookup goes through
            // DSP.currentMenu, and the PictureBox cast holds only while the add order above puts
            // the Exit button at that index.
            this.currentButton = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Button_NavExit"]];
            // Old and current start on the same button, so the first moveCursor call turns Exit to
            // Off before painting its new target Up.
            this.oldButton = currentButton;
            // On every draw, not only the first, this writes noLoad into the shared
            // SYS_Data.CMS.requestedMode.
            SYS_Data.CMS.requestedMode.Mode = UNITS_Mode.noLoad;
            this.inputString = "";
            // 21 slots so that indices 1 to 20 match the keypad indices redraw walks. A fresh
            // array on each draw drops any counts left from the previous visit to the page.
            this.NavKeyDownTimer = new byte[21];
            for (int i = 0; i < NavKeyDownTimer.Length; i++) NavKeyDownTimer[i] = 0;
        }

        /// <summary>
        /// Builds every control once: name, image, size, position and, for buttons, the MouseDown
        /// subscription. Names must match the keys in controlMatrix and imageMatrix, because redraw
        /// and moveCursor form image keys from Name plus Up, Off or Down. Nothing is added to the
        /// form here; draw does that.
        /// </summary>
        public override void create() {
            // Entry label; redraw replaces its text with inputString on every call.
            label_TextExit = new Label();
            label_TextExit.Name = "Label_TextExit";
            label_TextExit.Text = "";
            label_TextExit.Size = new System.Drawing.Size(220, 50);
            label_TextExit.Location = new System.Drawing.Point(80, 50);
            label_TextExit.TextAlign = ContentAlignment.TopLeft;
            label_TextExit.Font = new System.Drawing.Font("FFX Rounded Light", 16, FontStyle.Regular);
            label_TextExit.BackColor = System.Drawing.Color.White;
            label_TextExit.ForeColor = System.Drawing.Color.Black;

            // Keypad layout: 74 by 40 keys in three columns at x 70, 160 and 250. Rows 1-3, 4-6,
            // 7-9 and Star/0/Hash sit at y 116, 166, 216 and 266, rows A-C and D-F at 332 and 382,
            // and Del and Ok at 446 in the left and right columns, with the middle slot empty.
            pictureBox_NavKey1 = new PictureBox();
            pictureBox_NavKey1.Name = "Button_NavKey1";
            pictureBox_NavKey1.Image = SYS_Display.imageResource("PIC_BUTTON_Config_Key1_OFF");
            pictureBox_NavKey1.Size = new System.Drawing.Size(74, 40);
            pictureBox_NavKey1.Location = new System.Drawing.Point(70, 116);
            pictureBox_NavKey1.Text = "Stretch";
            pictureBox_NavKey1.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_NavKey1.Visible = true;
            // Every button shares one MouseClick method on the events object, subscribed to
            // MouseDown, so the handler acts on press rather than release, and its sender argument
            // identifies which control was pressed.
            pictureBox_NavKey1.MouseDown += new MouseEventHandler(((EVENT_Config_Exit)this.events).MouseClick);
            pictureBox_NavKey2 = new PictureBox();
            pictureBox_NavKey2.Name = "Button_NavKey2";
            pictureBox_NavKey2.Image = SYS_Display.imageResource("PIC_BUTTON_Config_Key2_OFF");
            pictureBox_NavKey2.Size = new System.Drawing.Size(74, 40);
            pictureBox_NavKey2.Location = new System.Drawing.Point(160, 116);
            pictureBox_NavKey2.Text = "Stretch";
            pictureBox_NavKey2.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_NavKey2.Visible = true;
            pictureBox_NavKey2.MouseDown += new MouseEventHandler(((EVENT_Config_Exit)this.events).MouseClick);
            pictureBox_NavKey3 = new PictureBox();
            pictureBox_NavKey3.Name = "Button_NavKey3";
            pictureBox_NavKey3.Image = SYS_Display.imageResource("PIC_BUTTON_Config_Key3_OFF");
            pictureBox_NavKey3.Size = new System.Drawing.Size(74, 40);
            pictureBox_NavKey3.Location = new System.Drawing.Point(250, 116);
            pictureBox_NavKey3.Text = "Stretch";
            pictureBox_NavKey3.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_NavKey3.Visible = true;
            pictureBox_NavKey3.MouseDown += new MouseEventHandler(((EVENT_Config_Exit)this.events).MouseClick);
            pictureBox_NavKey4 = new PictureBox();
            pictureBox_NavKey4.Name = "Button_NavKey4";
            pictureBox_NavKey4.Image = SYS_Display.imageResource("PIC_BUTTON_Config_Key4_OFF");
            pictureBox_NavKey4.Size = new System.Drawing.Size(74, 40);
            pictureBox_NavKey4.Location = new System.Drawing.Point(70, 166);
            pictureBox_NavKey4.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_NavKey4.Visible = true;
            pictureBox_NavKey4.MouseDown += new MouseEventHandler(((EVENT_Config_Exit)this.events).MouseClick);
            pictureBox_NavKey5 = new PictureBox();
            pictureBox_NavKey5.Name = "Button_NavKey5";
            pictureBox_NavKey5.Image = SYS_Display.imageResource("PIC_BUTTON_Config_Key5_OFF");
            pictureBox_NavKey5.Size = new System.Drawing.Size(74, 40);
            pictureBox_NavKey5.Location = new System.Drawing.Point(160, 166);
            pictureBox_NavKey5.Text = "Stretch";
            pictureBox_NavKey5.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_NavKey5.Visible = true;
            pictureBox_NavKey5.MouseDown += new MouseEventHandler(((EVENT_Config_Exit)this.events).MouseClick);
            pictureBox_NavKey6 = new PictureBox();
            pictureBox_NavKey6.Name = "Button_NavKey6";
            pictureBox_NavKey6.Image = SYS_Display.imageResource("PIC_BUTTON_Config_Key6_OFF");
            pictureBox_NavKey6.Size = new System.Drawing.Size(74, 40);
            pictureBox_NavKey6.Location = new System.Drawing.Point(250, 166);
            pictureBox_NavKey6.Text = "Stretch";
            pictureBox_NavKey6.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_NavKey6.Visible = true;
            pictureBox_NavKey6.MouseDown += new MouseEventHandler(((EVENT_Config_Exit)this.events).MouseClick);
            pictureBox_NavKey7 = new PictureBox();
            pictureBox_NavKey7.Name = "Button_NavKey7";
            pictureBox_NavKey7.Image = SYS_Display.imageResource("PIC_BUTTON_Config_Key7_OFF");
            pictureBox_NavKey7.Size = new System.Drawing.Size(74, 40);
            pictureBox_NavKey7.Location = new System.Drawing.Point(70, 216);
            pictureBox_NavKey7.Text = "Stretch";
            pictureBox_NavKey7.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_NavKey7.Visible = true;
            pictureBox_NavKey7.MouseDown += new MouseEventHandler(((EVENT_Config_Exit)this.events).MouseClick);
            pictureBox_NavKey8 = new PictureBox();
            pictureBox_NavKey8.Name = "Button_NavKey8";
            pictureBox_NavKey8.Image = SYS_Display.imageResource("PIC_BUTTON_Config_Key8_OFF");
            pictureBox_NavKey8.Size = new System.Drawing.Size(74, 40);
            pictureBox_NavKey8.Location = new System.Drawing.Point(160, 216);
            pictureBox_NavKey8.Text = "Stretch";
            pictureBox_NavKey8.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_NavKey8.Visible = true;
            pictureBox_NavKey8.MouseDown += new MouseEventHandler(((EVENT_Config_Exit)this.events).MouseClick);
            pictureBox_NavKey9 = new PictureBox();
            pictureBox_NavKey9.Name = "Button_NavKey9";
            pictureBox_NavKey9.Image = SYS_Display.imageResource("PIC_BUTTON_Config_Key9_OFF");
            pictureBox_NavKey9.Size = new System.Drawing.Size(74, 40);
            pictureBox_NavKey9.Location = new System.Drawing.Point(250, 216);
            pictureBox_NavKey9.Text = "Stretch";
            pictureBox_NavKey9.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_NavKey9.Visible = true;
            pictureBox_NavKey9.MouseDown += new MouseEventHandler(((EVENT_Config_Exit)this.events).MouseClick);
            pictureBox_NavKeyStar = new PictureBox();
            pictureBox_NavKeyStar.Name = "Button_NavKeyStar";
            pictureBox_NavKeyStar.Image = SYS_Display.imageResource("PIC_BUTTON_Config_KeyStar_OFF");
            pictureBox_NavKeyStar.Size = new System.Drawing.Size(74, 40);
            pictureBox_NavKeyStar.Location = new System.Drawing.Point(70, 266);
            pictureBox_NavKeyStar.Text = "Stretch";
            pictureBox_NavKeyStar.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_NavKeyStar.Visible = true;
            pictureBox_NavKeyStar.MouseDown += new MouseEventHandler(((EVENT_Config_Exit)this.events).MouseClick);
            pictureBox_NavKey0 = new PictureBox();
            pictureBox_NavKey0.Name = "Button_NavKey0";
            pictureBox_NavKey0.Image = SYS_Display.imageResource("PIC_BUTTON_Config_Key0_OFF");
            pictureBox_NavKey0.Size = new System.Drawing.Size(74, 40);
            pictureBox_NavKey0.Location = new System.Drawing.Point(160, 266);
            pictureBox_NavKey0.Text = "Stretch";
            pictureBox_NavKey0.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_NavKey0.Visible = true;
            pictureBox_NavKey0.MouseDown += new MouseEventHandler(((EVENT_Config_Exit)this.events).MouseClick);
            pictureBox_NavKeyHash = new PictureBox();
            pictureBox_NavKeyHash.Name = "Button_NavKeyHash";
            pictureBox_NavKeyHash.Image = SYS_Display.imageResource("PIC_BUTTON_Config_KeyHash_OFF");
            pictureBox_NavKeyHash.Size = new System.Drawing.Size(74, 40);
            pictureBox_NavKeyHash.Location = new System.Drawing.Point(250, 266);
            pictureBox_NavKeyHash.Text = "Stretch";
            pictureBox_NavKeyHash.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_NavKeyHash.Visible = true;
            pictureBox_NavKeyHash.MouseDown += new MouseEventHandler(((EVENT_Config_Exit)this.events).MouseClick);
            pictureBox_NavKeyA = new PictureBox();
            pictureBox_NavKeyA.Name = "Button_NavKeyA";
            pictureBox_NavKeyA.Image = SYS_Display.imageResource("PIC_BUTTON_Config_KeyA_OFF");
            pictureBox_NavKeyA.Size = new System.Drawing.Size(74, 40);
            pictureBox_NavKeyA.Location = new System.Drawing.Point(70, 332);
            pictureBox_NavKeyA.Text = "Stretch";
            pictureBox_NavKeyA.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_NavKeyA.Visible = true;
            pictureBox_NavKeyA.MouseDown += new MouseEventHandler(((EVENT_Config_Exit)this.events).MouseClick);
            pictureBox_NavKeyB = new PictureBox();
            pictureBox_NavKeyB.Name = "Button_NavKeyB";
            pictureBox_NavKeyB.Image = SYS_Display.imageResource("PIC_BUTTON_Config_KeyB_OFF");
            pictureBox_NavKeyB.Size = new System.Drawing.Size(74, 40);
            pictureBox_NavKeyB.Location = new System.Drawing.Point(160, 332);
            pictureBox_NavKeyB.Text = "Stretch";
            pictureBox_NavKeyB.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_NavKeyB.Visible = true;
            pictureBox_NavKeyB.MouseDown += new MouseEventHandler(((EVENT_Config_Exit)this.events).MouseClick);
            pictureBox_NavKeyC = new PictureBox();
            pictureBox_NavKeyC.Name = "Button_NavKeyC";
            pictureBox_NavKeyC.Image = SYS_Display.imageResource("PIC_BUTTON_Config_KeyC_OFF");
            pictureBox_NavKeyC.Size = new System.Drawing.Size(74, 40);
            pictureBox_NavKeyC.Location = new System.Drawing.Point(250, 332);
            pictureBox_NavKeyC.Text = "Stretch";
            pictureBox_NavKeyC.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_NavKeyC.Visible = true;
            pictureBox_NavKeyC.MouseDown += new MouseEventHandler(((EVENT_Config_Exit)this.events).MouseClick);
            pictureBox_NavKeyD = new PictureBox();
            pictureBox_NavKeyD.Name = "Button_NavKeyD";
            pictureBox_NavKeyD.Image = SYS_Display.imageResource("PIC_BUTTON_Config_KeyD_OFF");
            pictureBox_NavKeyD.Size = new System.Drawing.Size(74, 40);
            pictureBox_NavKeyD.Location = new System.Drawing.Point(70, 382);
            pictureBox_NavKeyD.Text = "Stretch";
            pictureBox_NavKeyD.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_NavKeyD.Visible = true;
            pictureBox_NavKeyD.MouseDown += new MouseEventHandler(((EVENT_Config_Exit)this.events).MouseClick);
            pictureBox_NavKeyE = new PictureBox();
            pictureBox_NavKeyE.Name = "Button_NavKeyE";
            pictureBox_NavKeyE.Image = SYS_Display.imageResource("PIC_BUTTON_Config_KeyE_OFF");
            pictureBox_NavKeyE.Size = new System.Drawing.Size(74, 40);
            pictureBox_NavKeyE.Location = new System.Drawing.Point(160, 382);
            pictureBox_NavKeyE.Text = "Stretch";
            pictureBox_NavKeyE.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_NavKeyE.Visible = true;
            pictureBox_NavKeyE.MouseDown += new MouseEventHandler(((EVENT_Config_Exit)this.events).MouseClick);
            pictureBox_NavKeyF = new PictureBox();
            pictureBox_NavKeyF.Name = "Button_NavKeyF";
            pictureBox_NavKeyF.Image = SYS_Display.imageResource("PIC_BUTTON_Config_KeyF_OFF");
            pictureBox_NavKeyF.Size = new System.Drawing.Size(74, 40);
            pictureBox_NavKeyF.Location = new System.Drawing.Point(250, 382);
            pictureBox_NavKeyF.Text = "Stretch";
            pictureBox_NavKeyF.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_NavKeyF.Visible = true;
            pictureBox_NavKeyF.MouseDown += new MouseEventHandler(((EVENT_Config_Exit)this.events).MouseClick);
            pictureBox_NavKeyDel = new PictureBox();
            pictureBox_NavKeyDel.Name = "Button_NavKeyDel";
            pictureBox_NavKeyDel.Image = SYS_Display.imageResource("PIC_BUTTON_Config_KeyDel_OFF");
            pictureBox_NavKeyDel.Size = new System.Drawing.Size(74, 40);
            pictureBox_NavKeyDel.Location = new System.Drawing.Point(70, 446);
            pictureBox_NavKeyDel.Text = "Stretch";
            pictureBox_NavKeyDel.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_NavKeyDel.Visible = true;
            pictureBox_NavKeyDel.MouseDown += new MouseEventHandler(((EVENT_Config_Exit)this.events).MouseClick);
            pictureBox_NavKeyOk = new PictureBox();
            pictureBox_NavKeyOk.Name = "Button_NavKeyOk";
            pictureBox_NavKeyOk.Image = SYS_Display.imageResource("PIC_BUTTON_Config_KeyOk_OFF");
            pictureBox_NavKeyOk.Size = new System.Drawing.Size(74, 40);
            pictureBox_NavKeyOk.Location = new System.Drawing.Point(250, 446);
            pictureBox_NavKeyOk.Text = "Stretch";
            pictureBox_NavKeyOk.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_NavKeyOk.Visible = true;
            pictureBox_NavKeyOk.MouseDown += new MouseEventHandler(((EVENT_Config_Exit)this.events).MouseClick);
            // Navigation column: four 128 by 62 buttons at x 352 and y 40, 140, 240 and 340, in
            // the order Setup01, Setup02, Setup03 and Exit.
            pictureBox_NavKeySetup01 = new PictureBox();
            pictureBox_NavKeySetup01.Name = "Button_NavSetup01";
            pictureBox_NavKeySetup01.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup01_OFF");
            pictureBox_NavKeySetup01.Size = new System.Drawing.Size(128, 62);
            pictureBox_NavKeySetup01.Location = new System.Drawing.Point(352, 40);
            pictureBox_NavKeySetup01.Text = "Stretch";
            pictureBox_NavKeySetup01.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_NavKeySetup01.Visible = true;
            pictureBox_NavKeySetup01.MouseDown += new MouseEventHandler(((EVENT_Config_Exit)this.events).MouseClick);
            pictureBox_NavKeySetup02 = new PictureBox();
            pictureBox_NavKeySetup02.Name = "Button_NavSetup02";
            pictureBox_NavKeySetup02.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup02_OFF");
            pictureBox_NavKeySetup02.Size = new System.Drawing.Size(128, 62);
            pictureBox_NavKeySetup02.Location = new System.Drawing.Point(352, 140);
            pictureBox_NavKeySetup02.Text = "Stretch";
            pictureBox_NavKeySetup02.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_NavKeySetup02.Visible = true;
            pictureBox_NavKeySetup02.MouseDown += new MouseEventHandler(((EVENT_Config_Exit)this.events).MouseClick);
            pictureBox_NavKeySetup03 = new PictureBox();
            pictureBox_NavKeySetup03.Name = "Button_NavSetup03";
            pictureBox_NavKeySetup03.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavSetup03_OFF");
            pictureBox_NavKeySetup03.Size = new System.Drawing.Size(128, 62);
            pictureBox_NavKeySetup03.Location = new System.Drawing.Point(352, 240);
            pictureBox_NavKeySetup03.Text = "Stretch";
            pictureBox_NavKeySetup03.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_NavKeySetup03.Visible = true;
            pictureBox_NavKeySetup03.MouseDown += new MouseEventHandler(((EVENT_Config_Exit)this.events).MouseClick);
            pictureBox_NavKeyExit = new PictureBox();
            pictureBox_NavKeyExit.Name = "Button_NavExit";
            pictureBox_NavKeyExit.Image = SYS_Display.imageResource("PIC_BUTTON_Config_NavExit_OFF");
            pictureBox_NavKeyExit.Size = new System.Drawing.Size(128, 62);
            pictureBox_NavKeyExit.Location = new System.Drawing.Point(352, 340);
            pictureBox_NavKeyExit.Text = "Stretch";
            pictureBox_NavKeyExit.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_NavKeyExit.Visible = true;
            pictureBox_NavKeyExit.MouseDown += new MouseEventHandler(((EVENT_Config_Exit)this.events).MouseClick);

            // Back occupies the bottom-left corner at (0, 526), 124 by 114. After this, its image
            // is set through setBackButton in redraw, not through imageMatrix.
            pictureBox_Back = new PictureBox();
            pictureBox_Back.Name = "Button_Back";
            pictureBox_Back.Image = SYS_Display.imageResource("PIC_BUTTON_Back_UP_Comms");
            pictureBox_Back.Size = new System.Drawing.Size(124, 114);
            pictureBox_Back.Location = new System.Drawing.Point(0, 526);
            pictureBox_Back.Text = "Stretch";
            pictureBox_Back.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_Back.Visible = true;
            pictureBox_Back.MouseDown += new MouseEventHandler(((EVENT_Config_Exit)this.events).MouseClick);

            // Snap sits at (328, 560), 152 by 36. redraw drives its image through the static
            // SnapStateTimer, and draw resets it to its Up image.
            pictureBox_Snap = new PictureBox();
            pictureBox_Snap.Name = "Button_Snap";
            pictureBox_Snap.Image = SYS_Display.imageResource("PIC_BUTTON_Snap_UP");
            pictureBox_Snap.Size = new System.Drawing.Size(152, 36);
            pictureBox_Snap.Location = new System.Drawing.Point(328, 560);
            pictureBox_Snap.Text = "Stretch";
            pictureBox_Snap.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox_Snap.Visible = true;
            pictureBox_Snap.MouseDown += new MouseEventHandler(((EVENT_Config_Exit)this.events).MouseClick);

            // The label starts with the current speed, so it shows a value before redraw runs for
            // the first time.
            label_Speed = new Label();
            label_Speed.Name = "Label_Speed";
            label_Speed.Text = SYS_Data.DState.PIT_ControllerSpeed.ToString();
            label_Speed.Size = new System.Drawing.Size(120, 32);
            label_Speed.Location = new System.Drawing.Point(146, 608);
            label_Speed.TextAlign = ContentAlignment.TopRight;
            label_Speed.Font = new Font("Courier New", 12, FontStyle.Regular);
            label_Speed.BackColor = System.Drawing.Color.Black;
            label_Speed.ForeColor = System.Drawing.Color.White;

            label_SpeedUnits = new Label();
            label_SpeedUnits.Name = "Label_SpeedUnits";
            label_SpeedUnits.Text = "[" + SYS_Data.DState.PIT_ControllerSpeed.GetUnitString() + "]";
            label_SpeedUnits.Size = new System.Drawing.Size(120, 38);
            label_SpeedUnits.Location = new System.Drawing.Point(346, 596);
            label_SpeedUnits.TextAlign = ContentAlignment.TopCenter;
            label_SpeedUnits.Font = new Font("FFX Rounded Light", 13, FontStyle.Regular);
            label_SpeedUnits.BackColor = System.Drawing.Color.Black;
            label_SpeedUnits.ForeColor = System.Drawing.Color.LightGray;

            // The background gets no MouseDown subscription, so a press on an empty area reaches
            // no handler in this menu.
            pictureBox_Background = new PictureBox();
            pictureBox_Background.Name = "PIC_Config_Exit";
            pictureBox_Background.Image = SYS_Display.imageResource("PIC_BACKGND_Config_Exit");
            pictureBox_Background.Size = new System.Drawing.Size(480, 640);
            pictureBox_Background.Location = new System.Drawing.Point(0, 0);
            pictureBox_Background.Text = "Stretch";
            pictureBox_Background.SizeMode = PictureBoxSizeMode.StretchImage;

            // The maps are filled last; nothing in create itself reads them.
            this.createDictionaries();
        }

        /// <summary>
        /// Method used to initialize the Control and Image Matricies
        /// </summary>
        public void createDictionaries() {
            // controlMatrix is built only while it is null, so a second call keeps the existing
            // map. Dictionary.Add throws ArgumentException on a duplicate key, so every key added
            // below must be unique.
            if (this.controlMatrix == null) {
                controlMatrix = new Dictionary<string, int>();
                controlMatrix.Clear();
                // Control List
                controlMatrix.Add("Label_TextExit", 0);
                // Keypad keys take 1 to 20, which is exactly the range redraw's loop and the
                // 21-slot NavKeyDownTimer cover.
                controlMatrix.Add("Button_NavKey1", 1);
                controlMatrix.Add("Button_NavKey2", 2);
                controlMatrix.Add("Button_NavKey3", 3);
                controlMatrix.Add("Button_NavKey4", 4);
                controlMatrix.Add("Button_NavKey5", 5);
                controlMatrix.Add("Button_NavKey6", 6);
                controlMatrix.Add("Button_NavKey7", 7);
                controlMatrix.Add("Button_NavKey8", 8);
                controlMatrix.Add("Button_NavKey9", 9);
                controlMatrix.Add("Button_NavKeyStar", 10);
                controlMatrix.Add("Button_NavKey0", 11);
                controlMatrix.Add("Button_NavKeyHash", 12);
                controlMatrix.Add("Button_NavKeyA", 13);
                controlMatrix.Add("Button_NavKeyB", 14);
                controlMatrix.Add("Button_NavKeyC", 15);
                controlMatrix.Add("Button_NavKeyD", 16);
                controlMatrix.Add("Button_NavKeyE", 17);
                controlMatrix.Add("Button_NavKeyF", 18);
                controlMatrix.Add("Button_NavKeyDel", 19);
                controlMatrix.Add("Button_NavKeyOk", 20);
                // Navigation column 21 to 24, followed by Back, Snap and the two speed labels at
                // 25 to 28.
                controlMatrix.Add("Button_NavSetup01", 21);
                controlMatrix.Add("Button_NavSetup02", 22);
                controlMatrix.Add("Button_NavSetup03", 23);
                controlMatrix.Add("Button_NavExit", 24);
                controlMatrix.Add("Button_Back", 25);
                controlMatrix.Add("Button_Snap", 26);
                controlMatrix.Add("Label_Speed", 27);
                controlMatrix.Add("Label_SpeedUnits", 28);
                controlMatrix.Add("PIC_Config_Setup02", 29);

                // Navigation List
                controlMatrix.Add("Button_NavKey1Up", 19);
                controlMatrix.Add("Button_NavKey1Right", 2);
                controlMatrix.Add("Button_NavKey1Down", 4);
                controlMatrix.Add("Button_NavKey1Left", 3);
                controlMatrix.Add("Button_NavKey2Up", 17);
                controlMatrix.Add("Button_NavKey2Right", 3);
                controlMatrix.Add("Button_NavKey2Down", 5);
                controlMatrix.Add("Button_NavKey2Left", 1);
                controlMatrix.Add("Button_NavKey3Up", 20);
                controlMatrix.Add("Button_NavKey3Right", 1);
                controlMatrix.Add("Button_NavKey3Down", 6);
                controlMatrix.Add("Button_NavKey3Left", 2);
                // Vertical entries step one row: Button_NavKey4Up is 1 and Button_NavKey4Down is
                // 7. In the top row Up goes to the bottom row: key 1 Up is 19 (Del), and key 3 Up
                // is 20 (Ok).
                controlMatrix.Add("Button_NavKey4Up", 1);
                controlMatrix.Add("Button_NavKey4Right", 5);
                controlMatrix.Add("Button_NavKey4Down", 7);
                controlMatrix.Add("Button_NavKey4Left", 6);
                controlMatrix.Add("Button_NavKey5Up", 2);
                controlMatrix.Add("Button_NavKey5Right", 6);
                controlMatrix.Add("Button_NavKey5Down", 8);
                controlMatrix.Add("Button_NavKey5Left", 4);
                controlMatrix.Add("Button_NavKey6Up", 3);
                controlMatrix.Add("Button_NavKey6Right", 4);
                controlMatrix.Add("Button_NavKey6Down", 9);
                controlMatrix.Add("Button_NavKey6Left", 5);
                controlMatrix.Add("Button_NavKey7Up", 4);
                controlMatrix.Add("Button_NavKey7Right", 8);
                controlMatrix.Add("Button_NavKey7Down", 10);
                controlMatrix.Add("Button_NavKey7Left", 9);
                controlMatrix.Add("Button_NavKey8Up", 5);
                controlMatrix.Add("Button_NavKey8Right", 9);
                controlMatrix.Add("Button_NavKey8Down", 11);
                controlMatrix.Add("Button_NavKey8Left", 7);
                controlMatrix.Add("Button_NavKey9Up", 6);
                controlMatrix.Add("Button_NavKey9Right", 7);
                controlMatrix.Add("Button_NavKey9Down", 12);
                controlMatrix.Add("Button_NavKey9Left", 8);
                // The Star, 0 and Hash row follows the same pattern; left from Star (10) wraps to
                // Hash (12), and right from Hash wraps back to Star.
                controlMatrix.Add("Button_NavKeyStarUp", 7);
                controlMatrix.Add("Button_NavKeyStarRight", 11);
                controlMatrix.Add("Button_NavKeyStarDown", 13);
                controlMatrix.Add("Button_NavKeyStarLeft", 12);
                controlMatrix.Add("Button_NavKey0Up", 8);
                controlMatrix.Add("Button_NavKey0Right", 12);
                controlMatrix.Add("Button_NavKey0Down", 14);
                controlMatrix.Add("Button_NavKey0Left", 10);
                controlMatrix.Add("Button_NavKeyHashUp", 9);
                controlMatrix.Add("Button_NavKeyHashRight", 10);
                controlMatrix.Add("Button_NavKeyHashDown", 15);
                controlMatrix.Add("Button_NavKeyHashLeft", 11);
                controlMatrix.Add("Button_NavKeyAUp", 10);
                controlMatrix.Add("Button_NavKeyARight", 14);
                controlMatrix.Add("Button_NavKeyADown", 16);
                controlMatrix.Add("Button_NavKeyALeft", 15);
                controlMatrix.Add("Button_NavKeyBUp", 11);
                controlMatrix.Add("Button_NavKeyBRight", 15);
                controlMatrix.Add("Button_NavKeyBDown", 17);
                controlMatrix.Add("Button_NavKeyBLeft", 13);
                controlMatrix.Add("Button_NavKeyCUp", 12);
                controlMatrix.Add("Button_NavKeyCRight", 13);
                controlMatrix.Add("Button_NavKeyCDown", 18);
                controlMatrix.Add("Button_NavKeyCLeft", 14);
                controlMatrix.Add("Button_NavKeyDUp", 13);
                controlMatrix.Add("Button_NavKeyDRight", 17);
                controlMatrix.Add("Button_NavKeyDDown", 19);
                controlMatrix.Add("Button_NavKeyDLeft", 18);
                controlMatrix.Add("Button_NavKeyEUp", 14);
                controlMatrix.Add("Button_NavKeyERight", 18);
                controlMatrix.Add("Button_NavKeyEDown", 2);
                controlMatrix.Add("Button_NavKeyELeft", 16);
                controlMatrix.Add("Button_NavKeyFUp", 15);
                controlMatrix.Add("Button_NavKeyFRight", 16);
                controlMatrix.Add("Button_NavKeyFDown", 20);
                controlMatrix.Add("Button_NavKeyFLeft", 17);
                // Del Down is 1 and Ok Down is 3, which wrap back to the top row. Ok Right is 21,
                // the only keypad entry that leads into the navigation column.
                controlMatrix.Add("Button_NavKeyDelUp", 16);
                controlMatrix.Add("Button_NavKeyDelRight", 20);
                controlMatrix.Add("Button_NavKeyDelDown", 1);
                controlMatrix.Add("Button_NavKeyDelLeft", 20);
                controlMatrix.Add("Button_NavKeyOkUp", 18);
                controlMatrix.Add("Button_NavKeyOkRight", 21);
                controlMatrix.Add("Button_NavKeyOkDown", 3);
                controlMatrix.Add("Button_NavKeyOkLeft", 19);
                // Navigation column: Up and Down cycle through 21 to 24, with Exit Down wrapping
                // to 21 and Setup01 Up wrapping to 24. Right maps each button to itself, and Left
                // always goes to key 1.
                controlMatrix.Add("Button_NavSetup01Up", 24);
                controlMatrix.Add("Button_NavSetup01Right", 21);
                controlMatrix.Add("Button_NavSetup01Down", 22);
                controlMatrix.Add("Button_NavSetup01Left", 1);
                controlMatrix.Add("Button_NavSetup02Up", 21);
                controlMatrix.Add("Button_NavSetup02Right", 22);
                controlMatrix.Add("Button_NavSetup02Down", 23);
                controlMatrix.Add("Button_NavSetup02Left", 1);
                controlMatrix.Add("Button_NavSetup03Up", 22);
                controlMatrix.Add("Button_NavSetup03Right", 23);
                controlMatrix.Add("Button_NavSetup03Down", 24);
                controlMatrix.Add("Button_NavSetup03Left", 1);
                controlMatrix.Add("Button_NavExitUp", 23);
                controlMatrix.Add("Button_NavExitRight", 24);
                controlMatrix.Add("Button_NavExitDown", 21);
                controlMatrix.Add("Button_NavExitLeft", 1);
            }

            // imageMatrix maps a control name plus Up, Off or Down to the resource name passed to
            // SYS_Display.imageResource. It has 72 entries, three for each of the 20 keypad keys
            // and 4 navigation buttons, and none for Back, Snap or the background. Like
            // controlMatrix, it is built only while null.
            if (this.imageMatrix == null) {
                this.imageMatrix = new Dictionary<string, string>();
                this.imageMatrix.Clear();
                // Image List
                imageMatrix.Add("Button_NavKey1Up", "PIC_BUTTON_Config_Key1_UP");
                imageMatrix.Add("Button_NavKey1Off", "PIC_BUTTON_Config_Key1_OFF");
                imageMatrix.Add("Button_NavKey1Down", "PIC_BUTTON_Config_Key1_DOWN");
                imageMatrix.Add("Button_NavKey2Up", "PIC_BUTTON_Config_Key2_UP");
                imageMatrix.Add("Button_NavKey2Off", "PIC_BUTTON_Config_Key2_OFF");
                imageMatrix.Add("Button_NavKey2Down", "PIC_BUTTON_Config_Key2_DOWN");
                imageMatrix.Add("Button_NavKey3Up", "PIC_BUTTON_Config_Key3_UP");
                imageMatrix.Add("Button_NavKey3Off", "PIC_BUTTON_Config_Key3_OFF");
                imageMatrix.Add("Button_NavKey3Down", "PIC_BUTTON_Config_Key3_DOWN");
                imageMatrix.Add("Button_NavKey4Up", "PIC_BUTTON_Config_Key4_UP");
                imageMatrix.Add("Button_NavKey4Off", "PIC_BUTTON_Config_Key4_OFF");
                imageMatrix.Add("Button_NavKey4Down", "PIC_BUTTON_Config_Key4_DOWN");
                imageMatrix.Add("Button_NavKey5Up", "PIC_BUTTON_Config_Key5_UP");
                imageMatrix.Add("Button_NavKey5Off", "PIC_BUTTON_Config_Key5_OFF");
                imageMatrix.Add("Button_NavKey5Down", "PIC_BUTTON_Config_Key5_DOWN");
                imageMatrix.Add("Button_NavKey6Up", "PIC_BUTTON_Config_Key6_UP");
                imageMatrix.Add("Button_NavKey6Off", "PIC_BUTTON_Config_Key6_OFF");
                imageMatrix.Add("Button_NavKey6Down", "PIC_BUTTON_Config_Key6_DOWN");
                imageMatrix.Add("Button_NavKey7Up", "PIC_BUTTON_Config_Key7_UP");
                imageMatrix.Add("Button_NavKey7Off", "PIC_BUTTON_Config_Key7_OFF");
                imageMatrix.Add("Button_NavKey7Down", "PIC_BUTTON_Config_Key7_DOWN");
                imageMatrix.Add("Button_NavKey8Up", "PIC_BUTTON_Config_Key8_UP");
                imageMatrix.Add("Button_NavKey8Off", "PIC_BUTTON_Config_Key8_OFF");
                imageMatrix.Add("Button_NavKey8Down", "PIC_BUTTON_Config_Key8_DOWN");
                imageMatrix.Add("Button_NavKey9Up", "PIC_BUTTON_Config_Key9_UP");
                imageMatrix.Add("Button_NavKey9Off", "PIC_BUTTON_Config_Key9_OFF");
                imageMatrix.Add("Button_NavKey9Down", "PIC_BUTTON_Config_Key9_DOWN");
                imageMatrix.Add("Button_NavKey0Up", "PIC_BUTTON_Config_Key0_UP");
                imageMatrix.Add("Button_NavKey0Off", "PIC_BUTTON_Config_Key0_OFF");
                imageMatrix.Add("Button_NavKey0Down", "PIC_BUTTON_Config_Key0_DOWN");
                imageMatrix.Add("Button_NavKeyStarUp", "PIC_BUTTON_Config_KeyStar_UP");
                imageMatrix.Add("Button_NavKeyStarOff", "PIC_BUTTON_Config_KeyStar_OFF");
                imageMatrix.Add("Button_NavKeyStarDown", "PIC_BUTTON_Config_KeyStar_DOWN");
                imageMatrix.Add("Button_NavKeyHashUp", "PIC_BUTTON_Config_KeyHash_UP");
                imageMatrix.Add("Button_NavKeyHashOff", "PIC_BUTTON_Config_KeyHash_OFF");
                imageMatrix.Add("Button_NavKeyHashDown", "PIC_BUTTON_Config_KeyHash_DOWN");
                imageMatrix.Add("Button_NavKeyAUp", "PIC_BUTTON_Config_KeyA_UP");
                imageMatrix.Add("Button_NavKeyAOff", "PIC_BUTTON_Config_KeyA_OFF");
                imageMatrix.Add("Button_NavKeyADown", "PIC_BUTTON_Config_KeyA_DOWN");
                imageMatrix.Add("Button_NavKeyBUp", "PIC_BUTTON_Config_KeyB_UP");
                imageMatrix.Add("Button_NavKeyBOff", "PIC_BUTTON_Config_KeyB_OFF");
                imageMatrix.Add("Button_NavKeyBDown", "PIC_BUTTON_Config_KeyB_DOWN");
                imageMatrix.Add("Button_NavKeyCUp", "PIC_BUTTON_Config_KeyC_UP");
                imageMatrix.Add("Button_NavKeyCOff", "PIC_BUTTON_Config_KeyC_OFF");
                imageMatrix.Add("Button_NavKeyCDown", "PIC_BUTTON_Config_KeyC_DOWN");
                imageMatrix.Add("Button_NavKeyDUp", "PIC_BUTTON_Config_KeyD_UP");
                imageMatrix.Add("Button_NavKeyDOff", "PIC_BUTTON_Config_KeyD_OFF");
                imageMatrix.Add("Button_NavKeyDDown", "PIC_BUTTON_Config_KeyD_DOWN");
                imageMatrix.Add("Button_NavKeyEUp", "PIC_BUTTON_Config_KeyE_UP");
                imageMatrix.Add("Button_NavKeyEOff", "PIC_BUTTON_Config_KeyE_OFF");
                imageMatrix.Add("Button_NavKeyEDown", "PIC_BUTTON_Config_KeyE_DOWN");
                imageMatrix.Add("Button_NavKeyFUp", "PIC_BUTTON_Config_KeyF_UP");
                imageMatrix.Add("Button_NavKeyFOff", "PIC_BUTTON_Config_KeyF_OFF");
                imageMatrix.Add("Button_NavKeyFDown", "PIC_BUTTON_Config_KeyF_DOWN");
                imageMatrix.Add("Button_NavKeyDelUp", "PIC_BUTTON_Config_KeyDel_UP");
                imageMatrix.Add("Button_NavKeyDelOff", "PIC_BUTTON_Config_KeyDel_OFF");
                imageMatrix.Add("Button_NavKeyDelDown", "PIC_BUTTON_Config_KeyDel_DOWN");
                imageMatrix.Add("Button_NavKeyOkUp", "PIC_BUTTON_Config_KeyOk_UP");
                imageMatrix.Add("Button_NavKeyOkOff", "PIC_BUTTON_Config_KeyOk_OFF");
                imageMatrix.Add("Button_NavKeyOkDown", "PIC_BUTTON_Config_KeyOk_DOWN");
                // redraw never reads the navigation-column entries, because its loop stops at
                // index 20. moveCursor uses them when the cursor leaves or lands on one of these
                // buttons.
                imageMatrix.Add("Button_NavSetup01Up", "PIC_BUTTON_Config_NavSetup01_UP");
                imageMatrix.Add("Button_NavSetup01Off", "PIC_BUTTON_Config_NavSetup01_OFF");
                imageMatrix.Add("Button_NavSetup01Down", "PIC_BUTTON_Config_NavSetup01_DOWN");
                imageMatrix.Add("Button_NavSetup02Up", "PIC_BUTTON_Config_NavSetup02_UP");
                imageMatrix.Add("Button_NavSetup02Off", "PIC_BUTTON_Config_NavSetup02_OFF");
                imageMatrix.Add("Button_NavSetup02Down", "PIC_BUTTON_Config_NavSetup02_DOWN");
                imageMatrix.Add("Button_NavSetup03Up", "PIC_BUTTON_Config_NavSetup03_UP");
                imageMatrix.Add("Button_NavSetup03Off", "PIC_BUTTON_Config_NavSetup03_OFF");
                imageMatrix.Add("Button_NavSetup03Down", "PIC_BUTTON_Config_NavSetup03_DOWN");
                imageMatrix.Add("Button_NavExitUp", "PIC_BUTTON_Config_NavExit_UP");
                imageMatrix.Add("Button_NavExitOff", "PIC_BUTTON_Config_NavExit_OFF");
                imageMatrix.Add("Button_NavExitDown", "PIC_BUTTON_Config_NavExit_DOWN");
            }
        }
    }
}
