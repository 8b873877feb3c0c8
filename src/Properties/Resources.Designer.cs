namespace CommandModule.Properties
{
    using System.Globalization;
    using System.Resources;

    // Strongly typed access to Resources.resx: the strings the program shows; its pictures are read through ResourceManager.
    internal class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager("CommandModule.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceManager;
            }
        }

        internal static string CONFIG_TITLE_ClientBluetoothAddress { get { return ResourceManager.GetString("CONFIG_TITLE_ClientBluetoothAddress", CultureInfo.CurrentUICulture); } }
        internal static string CONFIG_TITLE_EDMBluetoothAddress { get { return ResourceManager.GetString("CONFIG_TITLE_EDMBluetoothAddress", CultureInfo.CurrentUICulture); } }
        internal static string CONFIG_TITLE_MyDate { get { return ResourceManager.GetString("CONFIG_TITLE_MyDate", CultureInfo.CurrentUICulture); } }
        internal static string CONFIG_TITLE_ProgramVersion { get { return ResourceManager.GetString("CONFIG_TITLE_ProgramVersion", CultureInfo.CurrentUICulture); } }
        internal static string UNITS_kph { get { return ResourceManager.GetString("UNITS_kph", CultureInfo.CurrentUICulture); } }
        internal static string UNITS_mph { get { return ResourceManager.GetString("UNITS_mph", CultureInfo.CurrentUICulture); } }
        internal static string UNITS_mps { get { return ResourceManager.GetString("UNITS_mps", CultureInfo.CurrentUICulture); } }
        internal static string UNITS_percent { get { return ResourceManager.GetString("UNITS_percent", CultureInfo.CurrentUICulture); } }
        internal static string UNITS_rampratekph { get { return ResourceManager.GetString("UNITS_rampratekph", CultureInfo.CurrentUICulture); } }
        internal static string UNITS_revsps { get { return ResourceManager.GetString("UNITS_revsps", CultureInfo.CurrentUICulture); } }
        internal static string UNITS_revsps0_002 { get { return ResourceManager.GetString("UNITS_revsps0_002", CultureInfo.CurrentUICulture); } }
        internal static string UNITS_rpm { get { return ResourceManager.GetString("UNITS_rpm", CultureInfo.CurrentUICulture); } }
    }
}
