/*
 * Hides or shows the start icon, the task bar and the SIP button through the aygshell SHFullScreen
 * call on Windows CE. Each Show method sends one state flag and reports whether the call returned
 * nonzero. GoFullScreen and GoRestoreScreen apply all three to the current foreground window and
 * stop at the first failure, because && short-circuits.
 */
#region Using Directives
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
#endregion Using Directives

namespace CommandModule
{
    public class SYS_FullScreen
    {
        #region P/Invokes
        [DllImport("aygshell.dll")]
        private static extern int SHFullScreen(IntPtr hWnd, int dwState);

        [DllImport("coredll.dll")]
        private static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("coredll.dll")]
        private static extern IntPtr GetForegroundWindow();
        #endregion

        #region Constants
        /// <summary>
        /// Show and hide pairs for SHFullScreen's dwState; each method passes a single flag per
        /// call.
        /// </summary>
        private const int SHFS_SHOWTASKBAR    = 0x0001;
        private const int SHFS_HIDETASKBAR    = 0x0002;
        private const int SHFS_SHOWSIPBUTTON  = 0x0004;
        private const int SHFS_HIDESIPBUTTON  = 0x0008;
        private const int SHFS_SHOWSTARTICON  = 0x0010;
        private const int SHFS_HIDESTARTICON  = 0x0020;

        private const string formWindowClassName = "#NETCF_AGL_BASE_";
        #endregion

        #region Init/Deinit
        #endregion

        #region Methods
        /// <summary>
        /// A zero result from SHFullScreen is reported as false.
        /// </summary>
        public static bool ShowStartIcon(IntPtr form, bool bShow) 
        {
            int state = bShow ? SHFS_SHOWSTARTICON : SHFS_HIDESTARTICON;
            if (SHFullScreen(form,state) == 0)
            {
                return false;
            }
            return true;
        }

        public static bool ShowSIPButton(IntPtr form, bool bShow) 
        {
            int state = bShow ? SHFS_SHOWSIPBUTTON : SHFS_HIDESIPBUTTON;
            if (SHFullScreen(form,state) == 0) 
            {
                return false;
            }
            return true;
        }

        public static bool ShowTaskBar(IntPtr form, bool bShow) 
        {
            int state = bShow ? SHFS_SHOWTASKBAR : SHFS_HIDETASKBAR;
            if (SHFullScreen(form,state) == 0) 
            {
                return false;
            }
            return true;
        }

        public static bool GoFullScreen()
        {
            // Acts on whichever window is in the foreground when this is called, not on a
            // particular form.
            IntPtr hWnd = GetForegroundWindow();

            // The order is start icon, task bar, then SIP button. If one call fails, the rest are
            // skipped and false is returned, leaving any earlier changes applied.
            if (ShowStartIcon(hWnd, false) == true && ShowTaskBar(hWnd, false) == true && ShowSIPButton(hWnd, false) == true)
            {
                return true;
            }

            return false;
        }

        public static bool GoRestoreScreen()
        {
            IntPtr hWnd = GetForegroundWindow();

            if (ShowStartIcon(hWnd, true) == true && ShowTaskBar(hWnd, true) == true && ShowSIPButton(hWnd, true) == true)
            {
                return true;
            }

            return false;
        }

        private static IntPtr GetWindowHandle(Form f)
        {
            // Looks up the native window by the formWindowClassName class and the form's Text;
            // FindWindow gives a zero handle when nothing matches.
            return FindWindow(formWindowClassName, f.Text);
        }
        #endregion
    } //-------------------------------------------- END CLASS
} //-------------------------------------------- END NAMESPACE
