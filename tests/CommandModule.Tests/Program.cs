using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CommandModule;
using Xunit;

// The program keeps its state in statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CommandModule.Tests
{
    // The running program, started as SYS_Program starts it (MainForm creates SYS_Display and every screen),
    // and started again after a test made it exit.
    static class Program
    {
        /// <summary>
        /// The form of the current run. It is replaced when SYS_Display.AppRunning is false, so it
        /// is not fixed for the whole test run.
        /// </summary>
        private static MainForm mainForm;

        public static SYS_Display Display
        {
            get
            {
                // The exit hook is added only on the first start. The delegate reads the field
                // when the process exits, so it closes whichever form is current then.
                if (mainForm == null)
                {
                    AppDomain.CurrentDomain.ProcessExit += delegate { if (SYS_Display.AppRunning) mainForm.ProgramClose(); };
                }
                if (mainForm == null || !SYS_Display.AppRunning)
                {
                    // This runs before the form is built, in the same order a normal start uses.
                    SYS_Config.bootCheck(true);
                    mainForm = new MainForm();
                }
                // DSP is private to MainForm. Each call reads it from the current form, so a
                // display fetched before a restart belongs to the old form.
                return (SYS_Display)typeof(MainForm).GetField("DSP", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mainForm);
            }
        }

        // The main menu's button opens its screen.
        public static void Open(string mainButton)
        {
            // Activating the main menu first means the button is looked up in the main menu's
            // matrix, whatever screen the last test left open.
            Display.currentMenu.activateMenu(Display.menuMain);
            Tap(mainButton);
        }

        public static void Key(Keys key)
        {
            // Down and then up, as a real key arrives. The form is the sender.
            Display.currentMenu.events.KeyDown(Display.mainForm, new KeyEventArgs(key));
            Display.currentMenu.events.KeyUp(Display.mainForm, new KeyEventArgs(key));
        }

        // A tap: the control's own mouse down and up, as the form raises them.
        public static void Tap(string control)
        {
            // controlMatrix gives the control's index in the form's Controls. The name must be in
            // the current menu's matrix.
            Control target = Display.mainForm.Controls[Display.currentMenu.controlMatrix[control]];
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);
            // OnMouseDown and OnMouseUp are protected, so they are called by reflection. The
            // control's own handlers then run without a window message.
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { e });
            typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { e });
        }

        // One tick of MainForm's 250 ms redraw timer: device timers, redraw, return from a suspend.
        public static void RedrawTimerTick()
        {
            // The handler is called directly with no sender, so the timer does not need to be
            // running.
            typeof(MainForm).GetMethod("RedrawTimer_Tick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mainForm, new object[] { null, EventArgs.Empty });
        }

        // A restart reads the settings file again, not what this run remembers of it.
        public static void ForgetSettings()
        {
            ((System.Collections.Hashtable)typeof(SYS_Config).GetField("lookupCache", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        }

        // One tick of MainForm's 2 second comms timer: lost comms sound, reopen, boot check, exit check.
        public static void CommsTimerTick()
        {
            typeof(MainForm).GetMethod("CommsTimer_Tick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mainForm, new object[] { null, EventArgs.Empty });
        }

        // One tick of MainForm's 250 ms hardware key timer: the soft keys, the OK key and the Windows key.
        public static void HWKeyTimerTick()
        {
            typeof(MainForm).GetMethod("HWKeyTimer_Tick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mainForm, new object[] { null, EventArgs.Empty });
        }

        // Waits up to 10 s: room for the drivers' own sleeps (the WiFi radio takes 2 s, the Broadcom stack as long).
        public static bool WaitFor(Func<bool> condition)
        {
            // 200 polls of 50 ms each give 10 s. The condition is read once more after the loop,
            // so the result is its state on return. A condition that is already true returns
            // without any sleep.
            for (int i = 0; i < 200 && !condition(); i++) Thread.Sleep(50);
            return condition();
        }

        // A dyno listening where the program's Bluetooth stand-ins connect.
        public static TcpListener BluetoothDyno()
        {
            TcpListener dyno = new TcpListener(IPAddress.Loopback, 0);
            dyno.Start();
            // This must be set before the program opens its link. Callers clear it when they are
            // done.
            Environment.SetEnvironmentVariable("BLUETOOTH_SPP_ENDPOINT", "127.0.0.1:" + ((IPEndPoint)dyno.LocalEndpoint).Port);
            return dyno;
        }
    }

    // A comms channel that keeps what the program writes and hands out what a test gives it.
    class LoopbackDriver : COM_Driver
    {
        /// <summary>
        /// Grows across every write and is never cleared here.
        /// </summary>
        public System.Collections.Generic.List<byte> Written = new System.Collections.Generic.List<byte>();

        public override void setMode(int mode) { }
        public override string getAddressPort() { return "Loopback"; }
        public override bool openPort(string portString) { return true; }
        public override bool closePort() { return false; }
        public override bool getPort(ref byte[] rxBuffer) { return true; }
        public override bool putPort(byte[] txBuffer, int length)
        {
            // Only the first length bytes are kept. The buffer may be longer.
            for (int i = 0; i < length; i++) Written.Add(txBuffer[i]);
            return true;
        }
        public override bool flushPort() { return true; }
    }
}
