/*
 * Main window of the application: it loads the configuration, builds the display with all its
 * menus, opens communications and then runs everything from three Windows Forms timers. The 250 ms
 * key timer polls hardware keys and turns them into the same KeyDown/KeyUp calls that real key
 * events pass to the current menu's handler. The 250 ms redraw timer refreshes the screen and
 * reacts to power-on. The 2000 ms comms timer drives the lost-comms sounds, reconnection, the
 * boot-check countdown and the check for an exit-request file. ProgramClose stops the timers,
 * saves the configuration and closes comms, and ProgramExit wraps it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using InTheHand.Net;
using System.Threading;

namespace CommandModule
{
    public class MainForm : Form
    {
        /// <summary>
        /// Reload value for StartupTimer, counted in comms timer ticks of 2 s each, so 10 gives 20
        /// s. bootCheck also uses it as its 10-second threshold.
        /// </summary>
        public const int StartupTimer_RELOAD = 10;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Timer HWKeyTimer;
        private System.Windows.Forms.Timer RedrawTimer;
        private System.Windows.Forms.Timer CommsTimer;
        private SYS_Display DSP;
        private SYS_Keyboard KEY;
        private SplashForm ms_frmSplash;
        private SYS_Power powerMonitor;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.HWKeyTimer = new System.Windows.Forms.Timer();
            this.RedrawTimer = new System.Windows.Forms.Timer();
            this.CommsTimer = new System.Windows.Forms.Timer();
            this.SuspendLayout();
            // 
            // HWKeyTimer
            // 
            this.HWKeyTimer.Interval = 250;
            this.HWKeyTimer.Tick += new System.EventHandler(this.HWKeyTimer_Tick);
            // 
            // RedrawTimer
            // 
            this.RedrawTimer.Interval = 250;
            this.RedrawTimer.Tick += new System.EventHandler(this.RedrawTimer_Tick);
            // 
            // CommsTimer
            // 
            this.CommsTimer.Interval = 2000;
            this.CommsTimer.Tick += new System.EventHandler(this.CommsTimer_Tick);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Location = new System.Drawing.Point(0, 0);
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.Text = "Rollwerk Instruments";
            this.TopMost = true;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Deactivate += new System.EventHandler(this.MainForm_Deactivate);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyUp);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
            this.ResumeLayout(false);
        }

        public MainForm()
        {
            InitializeComponent();

            powerMonitor = new SYS_Power();

            try
            {
                //  there was a problem with the last instance not exiting correctly
                if (System.IO.File.Exists(SYS_Config.ExitCheckFullPath))
                {
                    System.IO.File.Delete(SYS_Config.ExitCheckFullPath);
                }
            }
            catch { }   //ignore problem deleting the file

            SYS_Config.load();
            SYS_Config.SpeedUnits = SYS_Config.SpeedUnits;
            
            ms_frmSplash = new SplashForm();
            ms_frmSplash.Show();
            ms_frmSplash.Refresh();
            // Constructing SYS_Display builds every menu and draws the main menu. Comms are opened
            // after that, and the menu is drawn again below.
            DSP = new SYS_Display(this);
            //  start the comms
            COM_Comms.instance().open(SYS_Config.ComsMethod);      // open (configured method)
            // With 100, the first comms tick adds 2 and then already meets the threshold of 2 in
            // handleCommsLost, so a lost link is reopened at once.
            TimerCommsReopen = 100;
            //  Start the app
            DSP.drawMenu();
            KEY = new SYS_Keyboard(SYS_Config.Model_PDA);
            powerMonitor.start();

            this.HWKeyTimer.Enabled = true;
            this.RedrawTimer.Enabled = true;
            this.CommsTimer.Enabled = true;

            ms_frmSplash.Dispose();
        }

        public void ProgramExit()
        {
            try
            {
                this.ProgramClose();
            }
            finally
            {
                Application.Exit();     // the program ends even when closing fails
            }
        }

        public void ProgramClose()
        {
            // Disabling the timers here keeps their ticks from reopening comms or redrawing
            // controls that are disposed below.
            powerMonitor.stop();
            SYS_Display.AppRunning = false;
            this.CommsTimer.Enabled = false;
            this.HWKeyTimer.Enabled = false;
            this.RedrawTimer.Enabled = false;
            SYS_Config.save();
            SYS_Config.bootCheck(true);  // Save bootCheck switch io turn ComsForm on next load.
            COM_Comms.instance().close();
            SYS_FullScreen.GoRestoreScreen();

            foreach (object mInstance in new System.Collections.ArrayList(this.DSP.mainForm.Controls))     // a copy: each Dispose removes its control from the form
            {
                ((Control)mInstance).Dispose();
            }
            this.DSP.mainForm.Controls.Clear();
        }        

        #region Form management
        private void MainForm_KeyUp(object sender, KeyEventArgs e)
        {

            // Because KeyPreview is on, the form sees keys before the focused control and passes
            // them to the current menu's handler.
            DSP.currentMenu.events.KeyUp(sender, e);
        }

        private void MainForm_KeyDown(object sender, KeyEventArgs e)
        {

            DSP.currentMenu.events.KeyDown(sender, e);
        }
        #endregion

        #region Move Timer detection of soft key if HW key press failed
        // Detection of pressed and release state of OK key
        private void HWKeyTimer_Tick(object sender, EventArgs e)
        {
            // update must run first so every isKeyPressed check below reads this tick's key state.
            KEY.update();

            if (KEY.isKeyPressed(SYS_Keyboard.AllowedKeys.LeftSoftKey))
            {
                // The left soft key reaches the menu as a Space key press. The OK key arrives as
                // Execute down and, once it is just released, as Execute up.
                DSP.currentMenu.events.KeyDown(DSP.mainForm, new KeyEventArgs(Keys.Space));
            }

            if (KEY.isKeyPressed(SYS_Keyboard.AllowedKeys.WindowsKey))
            {
                SYS_Data.CMS.requestedMode.SwapScreensRequested = 3;  // Finger press.
                Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
            }

            if (KEY.isKeyPressed(SYS_Keyboard.AllowedKeys.OKkey) )
            {
                DSP.currentMenu.events.KeyDown(DSP.mainForm, new KeyEventArgs(Keys.Execute));
            }
            if (KEY.isKeyPressed(SYS_Keyboard.AllowedKeys.OKkeyJustUp))
            {
                DSP.currentMenu.events.KeyUp(DSP.mainForm, new KeyEventArgs(Keys.Execute));
            }


            if (KEY.isKeyPressed(SYS_Keyboard.AllowedKeys.RightSoftkey))
            {
                MENU_Base.snapButtonPressed();
            }

        }
        #endregion


        #region Redraw of screen - Priority lower then HW key detect timer.
        private void RedrawTimer_Tick(object sender, EventArgs e)
        {
            COM_Comms.instance().deviceTimersUpdate();
            DSP.redraw();
            
            // PoweredOn works as a one-shot flag: clearing it at once means the reset below runs
            // once per power-on.
            if (SYS_Power.PoweredOn)
            {
                SYS_Power.PoweredOn = false;
                // Restarting StartupTimer mutes the lost-comms ping for another 10 comms ticks, or
                // 20 s.
                StartupTimer = StartupTimer_RELOAD;
                DSP.currentMenu.activateMenu(DSP.menuMain);
                // Clearing the request lets handleCommsLost reopen comms again instead of closing
                // them on every tick.
                DeviceTurnOffRequest = false;
                TimerCommsReopen = 100; // delay a little to let the device finnish starting up
            }
        }
        #endregion

        int TimerBootCheck = 12;
        int Timer10sec;
        private void bootCheck()
        {
            // Each 2 s tick adds 2, so Timer10sec reaches exactly 10 on every fifth tick (10 s).
            // With TimerBootCheck at 12, bootCheck(true) runs once after 12 such periods, 120 s
            // from start, and the counter then stays at 0.
            Timer10sec += 2;
            if (Timer10sec == StartupTimer_RELOAD)
            {
                Timer10sec = 0;
                if (TimerBootCheck > 0)
                {
                    TimerBootCheck--;
                    if (TimerBootCheck == 0)
                    {
                        SYS_Config.bootCheck(true);  // turn COM Setup back on, for factory reset
                    }
                }
            }
        }

        private void programExitDetection()
        {
            try
            {
                // The presence of the exit-check file is the request to quit. It is deleted first
                // so the request is consumed once.
                if (System.IO.File.Exists(SYS_Config.ExitCheckFullPath))
                {
                    System.IO.File.Delete(SYS_Config.ExitCheckFullPath);
                    ProgramExit();
                }
            }
            catch { }
        }

        public int StartupTimer = StartupTimer_RELOAD;
        private int lostCommsTimer;

        private void handleSound()
        {
            if (StartupTimer > 0)
            {
                StartupTimer--;
            }

            if (COM_Comms.instance().CommsLost)
            {
                if (StartupTimer == 0)
                {
                    if (lostCommsTimer == 0)
                    {
                        Sound.Play(Sound.WAV_Ping, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
                    }
                    // Trace while comms stay lost: at 0 it pings and becomes 2, then 4, then 6,
                    // which pings and resets to 1, then 3, 5 and 7, which pings again. A ping
                    // therefore sounds every third tick, 6 s apart. Resetting to 1 rather than 0
                    // stops the first-ping branch from firing twice and keeps the value above 0
                    // for the recovery sound.
                    lostCommsTimer += 2;
                    if (lostCommsTimer >= 6)
                    {
                        lostCommsTimer = 1;
                        Sound.Play(Sound.WAV_Ping, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
                    }
                }
            }
            else
            {
                // A nonzero counter means comms were reported lost after the startup delay, so the
                // reply sound plays once on recovery.
                if (lostCommsTimer > 0)
                {
                    lostCommsTimer = 0;
                    Sound.Play(Sound.WAV_ReplyPing, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
                }
            }
        }

        #region COMS
        private int TimerCommsReopen;
        public static bool DeviceTurnOffRequest = false;

        private void handleCommsLost()
        {
            try
            {
                if (!DeviceTurnOffRequest)
                {
                    if (COM_Comms.instance().CommsLost)
                    {
                        // After each reopen the counter restarts at 0 and the next tick brings it
                        // to 2, so a reopen is tried on every comms tick while the link stays
                        // lost.
                        if (TimerCommsReopen >= 2)
                        {
                            TimerCommsReopen = 0;
                            COM_Comms.instance().open(SYS_Config.ComsMethod);
                        }
                    }
                    else
                    {
                        TimerCommsReopen = 0;
                    }
                }
                else
                {
                    // While a turn-off is requested, comms are closed on every tick until
                    // RedrawTimer_Tick clears the request at power-on.
                    COM_Comms.instance().close();
                }
            }
            catch { }
        }
        #endregion
        #region CommsTimer
        private void CommsTimer_Tick(object sender, EventArgs e)
        {
            // The counter is advanced here, before handleCommsLost reads it.
            TimerCommsReopen += 2;
            handleSound();
            handleCommsLost();
            bootCheck();
            programExitDetection();
        }
        #endregion
        private void MainForm_Deactivate(object sender, EventArgs e)
        {
            SYS_FullScreen.GoFullScreen();
        }
    }
}
