/*
 * Program entry point: runs MainForm only when SYS_Config.bootCheck(false) passes. If any
 * exception escapes, it logs the message and stack trace, then asks the kernel through
 * KernelIoControl to reset the device.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace CommandModule
{
    static class SYS_Program
    {
        const uint FILE_DEVICE_HAL = 0x00000101;
        const uint METHOD_BUFFERED = 0x00000000;
        const uint FILE_ANY_ACCESS = 0x00000000;

        #region Entry Point
        /// <summary>
        /// The main entry point for the PocketPC application.
        /// </summary>
        [MTAThread]
        static void Main(string[] args)
        {
            try
            {
                // When bootCheck returns false, Main returns without showing a form.
                if (SYS_Config.bootCheck(false)){
                    Application.Run(new MainForm());
                }
            }
            catch (Exception ex)
            {
                SYS_Config.log("ERROR   ->" + ex.Message + "\n" + ex.StackTrace);
                ResetPocketPC(); // Just restart Pocket PC
            }
        }
        #endregion


        #region Helper
        /// <summary>
        /// Packs the four fields into one control code. With FILE_DEVICE_HAL, function 15 and zero
        /// method and access, this gives (0x101 &lt;&lt; 16) | (15 &lt;&lt; 2) = 0x0101003C.
        /// </summary>
        private static uint CTL_CODE(uint DeviceType, uint Function, uint Method, uint Access)
        {
            return ((DeviceType<<16)|(Access << 14)|(Function<<2)|Method);	
        } 

        public static uint ResetPocketPC()
        {
            uint dwBytes		= 0;
            uint ioctl			= CTL_CODE(FILE_DEVICE_HAL,15,METHOD_BUFFERED,FILE_ANY_ACCESS);
            uint BufferSize		= 0;
        
            // Passes no input or output buffers and returns KernelIoControl's result unchanged.
            return KernelIoControl(ioctl,IntPtr.Zero,BufferSize,IntPtr.Zero,BufferSize,ref dwBytes);						
        }
        #endregion

        [DllImport("Coredll.dll")]	
        public static extern UInt32 KernelIoControl(UInt32 dwIoControlCode, IntPtr lpInBuf, UInt32 nInBufSize, IntPtr lpOutBuf, UInt32 nOutBufSize, ref UInt32 lpBytesReturned);
    }
}
