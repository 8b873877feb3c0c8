using System;
using System.Reflection;
using System.Windows.Forms;
using CommandModule;
using Xunit;

// The program keeps its state in statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CommandModule.Tests
{
    // The running program, started once as SYS_Program starts it (MainForm creates SYS_Display and every screen).
    static class Program
    {
        private static MainForm mainForm;

        public static SYS_Display Display
        {
            get
            {
                if (mainForm == null)
                {
                    SYS_Config.bootCheck(true);
                    mainForm = new MainForm();
                    AppDomain.CurrentDomain.ProcessExit += delegate { mainForm.ProgramClose(); };
                }
                return (SYS_Display)typeof(MainForm).GetField("DSP", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mainForm);
            }
        }

        // One tick of MainForm's 2 second comms timer: lost comms sound, reopen, boot check, exit check.
        public static void CommsTimerTick()
        {
            typeof(MainForm).GetMethod("CommsTimer_Tick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mainForm, new object[] { null, EventArgs.Empty });
        }
    }

    // A comms channel that keeps what the program writes and hands out what a test gives it.
    class LoopbackDriver : COM_Driver
    {
        public System.Collections.Generic.List<byte> Written = new System.Collections.Generic.List<byte>();

        public override void setMode(int mode) { }
        public override string getAddressPort() { return "Loopback"; }
        public override bool openPort(string portString) { return true; }
        public override bool closePort() { return false; }
        public override bool getPort(ref byte[] rxBuffer) { return true; }
        public override bool putPort(byte[] txBuffer, int length)
        {
            for (int i = 0; i < length; i++) Written.Add(txBuffer[i]);
            return true;
        }
        public override bool flushPort() { return true; }
    }
}
