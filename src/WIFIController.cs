/*
 * Wraps the native functions of WIFIControl.dll for turning a WIFI device on and off and reading
 * its state. The constructor initializes the native controller first and throws if that fails;
 * Enable, Disable and State then call into the library, turning failure codes and errors into the
 * nested WIFIControllerException types. Disposing through IDisposable releases the native
 * controller. A separate static helper reports the device's IPv4 address via DNS.
 */
using System;
using System.Runtime.InteropServices;
using System.Net;

namespace CommandModule
{
    public class WIFIController:IDisposable
    {
        #region Import Method
        [DllImport("WIFIControl.dll")]
        private static extern bool Initialize();

        [DllImport("WIFIControl.dll")]
        private static extern bool Dispose();

        [DllImport("WIFIControl.dll")]
        private static extern int EnableWIFI();

        [DllImport("WIFIControl.dll")]
        private static extern int DisableWIFI();

        [DllImport("WIFIControl.dll")]
        private static extern int GetState();
        #endregion

        #region Public properties

        /// <summary>
        /// Casts the native state code straight to WIFIStatus, so 0 reads as Disabled, 1 as Enabled
        /// and any other code becomes an unnamed enum value. Errors from the native call are
        /// rethrown as WIFIControllerException carrying only the original message.
        /// </summary>
        public WIFIStatus State
        {
            get
            {
                WIFIStatus result = WIFIStatus.Disabled;
                try
                {
                    result = (WIFIStatus)GetState();
                }
                catch (Exception exception)
                {
                    throw new WIFIControllerException(exception.Message);
                }
                return result;
            }
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Gets the ipv4 address of the device.
        /// </summary>
        /// <returns>The device's IP address if found</returns>

        public static string GetMyIP()
        {
            // Resolves the local host name and returns the first IPv4 address in list order,
            // skipping IPv6 entries; if none is found the text Not available. is returned.
            // Exceptions from GetHostEntry are not caught here.
            IPHostEntry ipHostEntry = Dns.GetHostEntry(Dns.GetHostName());

            if (ipHostEntry != null)
            {
                IPAddress[] ipAddressList = ipHostEntry.AddressList;
                foreach (IPAddress ipAddress in ipAddressList)
                {
                    if (ipAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) return ipAddress.ToString();
                }
            }
            return "Not available.";
        }

        #endregion

        #region Public constructor
        /// <summary>
        /// Initialize returning false aborts construction with
        /// WIFIControllerInitializationExsception.
        /// </summary>
        public WIFIController()
        {
            if (!Initialize())
                throw new WIFIControllerInitializationExsception("Unable to run the device controller");
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Result -1 throws WIFIControllerUnableToEnableException; -2, meaning already enabled, and
        /// any other code return normally.
        /// </summary>
        public void Enable()
        {
            int result = EnableWIFI();
            string message = "Error enabling WIFI device: ";
            switch (result)
            {
                case -1:
                    message += "Device not found.";
                    throw new WIFIControllerUnableToEnableException(message);
                case -2:
                    message += "Device already enabled";
                    break;
            }
        }

        /// <summary>
        /// Same code handling as Enable: -1 throws WIFIControllerUnableToDisableException, while -2
        /// and other codes return without error.
        /// </summary>
        public void Disable()
        {
            int result = DisableWIFI();
            string message = "Error disabling WIFI device: ";
            switch (result)
            {
                case -1:
                    message += " Unknown, code: -1.";
                    throw new WIFIControllerUnableToDisableException(message);
                case -2:
                    message += "Device already disabled.";
                    break;
            }

        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Implemented explicitly, so it runs only through an IDisposable reference such as a using
        /// block; the unqualified Dispose call inside binds to the native static function, not to
        /// this method. Any exception from that call is discarded so disposal does not throw from
        /// it.
        /// </summary>
        void IDisposable.Dispose()
        {
            try
            {
                Dispose();
            }
            catch (Exception)
            {                
            }
        }

        #endregion

        #region WIFIControllerException Class
        /// <summary>
        /// Base of the controller's exceptions; catching it also catches the initialization, enable
        /// and disable exceptions below.
        /// </summary>
        public class WIFIControllerException : Exception
        {
            public WIFIControllerException(string message)
                : base(message)
            {
            }
        }

        public class WIFIControllerInitializationExsception : WIFIControllerException
        {
            public WIFIControllerInitializationExsception(string message)
                : base(message)
            { }
        }
        public class WIFIControllerUnableToEnableException : WIFIControllerException
        {
            public WIFIControllerUnableToEnableException(string message)
                : base(message)
            { }
        }
        public class WIFIControllerUnableToDisableException : WIFIControllerException
        {
            public WIFIControllerUnableToDisableException(string message)
                : base(message)
            { }
        }
        #endregion

        #region WIFI Status Enum
        /// <summary>
        /// State casts the native code directly to this enum, so 0 reads as Disabled and 1 as
        /// Enabled.
        /// </summary>
        public enum WIFIStatus { Disabled = 0, Enabled = 1 };
        #endregion
    }
}
