/*
 * Loads dyno settings from a text config file and exposes each setting as a get/set property over
 * a field that starts at a built-in default. The file's first key gives a format version from 1.0a
 * to 1.0g, and that version decides which later keys are read. A static constructor fixes the
 * application directory, and the static and instance path properties build the config, log,
 * boot-check and sounds paths from it. load checks that the config file exists and calls
 * readConfigFile, which reads keys in file order through readDataLine and writes them into the
 * fields; load appends a warning through log when either step fails. oldConfigExists and
 * markConverted form a one-shot guard: renaming the file to Config.CONV makes oldConfigExists
 * return false afterwards.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;      // Native Library Import
using System.Reflection;
using System.Windows.Forms;

namespace CommandModule
{
    /// <summary>
    /// Each instance holds one full set of settings. Fields that every version reads are
    /// overwritten on each read, even when their key is missing, because Convert turns the null
    /// result into 0 or false. Version-gated fields keep their previous value when the file's
    /// version skips them.
    /// </summary>
    internal class ConfigFileConverter
    {
        #region Class Variable Declarations

        #region Local Variables

        /// <summary>
        /// The newest format version that readConfigFile recognises; it is exposed read-only and is
        /// not updated from the file that was read.
        /// </summary>
        string configVersion = "1.0g";

        bool allowSounds = true;
        /// <summary>
        /// RollerCircumfirence is derived from this value, so setting either one changes both.
        /// </summary>
        double rollerDiameter = 0.218;          // 218mm is the standard size for a 2wd dyno
        

        /// <summary>
        /// Stored as free text; nothing in this class checks it against the unit groups below.
        /// </summary>
        string speedUnits = "kph";
        /// <summary>
        /// Nothing here compares this value; the fine and coarse increment sets are both kept
        /// whatever it holds.
        /// </summary>
        string speedResolution = "coarse";
        /// <summary>
        /// readConfigFile never writes this unit-less group; it fills the _kph, _mph and _rpm
        /// groups instead, so these values stay at their defaults unless set through the
        /// properties.
        /// </summary>
        double speedMax = 205;
        double speedMin = 5;                    // Default to 5mph/kph
        double speedFineLargeInc = 5;           // Default large increment to 5mph/kph (Used for (+) and (-) buttons).
        double speedFineSmallInc = 0.5;         // Default small increment to 0.5mph/kph (Used for the Speedwheel).
        double speedCoarseLargeInc = 10;        // Default large increment to 10mph/kph (Used for (+) and (-) buttons).
        double speedCoarseSmallInc = 1;         // Default small increment to 1mph/kph (Used for the Speedwheel).

        /// <summary>
        /// Filled by readConfigFile from keys ending in (kph).
        /// </summary>
        double speedMax_kph = 205;
        double speedMin_kph = 5;                    // Default to 5kph
        double speedFineLargeInc_kph = 5;           // Default large increment to 5kph (Used for (+) and (-) buttons).
        double speedFineSmallInc_kph = 0.5;         // Default small increment to 0.5kph (Used for the Speedwheel).
        double speedCoarseLargeInc_kph = 10;        // Default large increment to 10kph (Used for (+) and (-) buttons).
        double speedCoarseSmallInc_kph = 1;         // Default small increment to 1kph (Used for the Speedwheel).

        /// <summary>
        /// Filled from keys ending in (mph).
        /// </summary>
        double speedMax_mph = 125;
        double speedMin_mph = 3;                    // Default to 3mph
        double speedFineLargeInc_mph = 2.5;           // Default large increment to 2.5mph (Used for (+) and (-) buttons).
        double speedFineSmallInc_mph = 0.2;         // Default small increment to 0.2mph (Used for the Speedwheel).
        double speedCoarseLargeInc_mph = 10;        // Default large increment to 10mph (Used for (+) and (-) buttons).
        double speedCoarseSmallInc_mph = 1;         // Default small increment to 1mph (Used for the Speedwheel).

        /// <summary>
        /// Filled from keys ending in (rpm).
        /// </summary>
        double speedMax_rpm = 5000;
        double speedMin_rpm = 100;                    // Default to 100rpm
        double speedFineLargeInc_rpm = 50;           // Default large increment to 50rpm (Used for (+) and (-) buttons).
        double speedFineSmallInc_rpm = 5;         // Default small increment to 5rpm (Used for the Speedwheel).
        double speedCoarseLargeInc_rpm= 100;        // Default large increment to 100rpm (Used for (+) and (-) buttons).
        double speedCoarseSmallInc_rpm = 10;         // Default small increment to 10rpm (Used for the Speedwheel).

        /// <summary>
        /// Ramp limits have a single increment pair with no fine or coarse split.
        /// </summary>
        double rampRateMax = 200;              // 200kW/min
        double rampRateMin = 0;
        double rampRateLargeInc = 10;           // Default large increment to 10kW/min (Used for (+) and (-) buttons).
        double rampRateSmallInc = 1;            // Default small increment to 1kW/min (Used for the Speedwheel).

        /// <summary>
        /// Load has fine and coarse increment pairs like speed, but only one unit.
        /// </summary>
        string loadResolution = "coarse";
        double loadMax = 200;
        double loadMin = 0;
        double loadFineLargeInc = 5;            // Default large increment to 5kW (Used for (+) and (-) buttons).
        double loadFineSmallInc = 0.1;            // Default small increment to 0.1kW (Used for the Speedwheel).
        double loadCoarseLargeInc = 10;         // Default large increment to 10kW (Used for (+) and (-) buttons).
        double loadCoarseSmallInc = 1;          // Default small increment to 1kW (Used for the Speedwheel).




        /// <summary>
        /// Balance load spans a signed range, so negative values are valid; the defaults are
        /// symmetric about zero.
        /// </summary>
        double balanceLoadMax = 9999;
        double balanceLoadMin = -9999;
        double balanceLoadLargeInc = 100;        // Default large increment (Used for (+) and (-) buttons).
        double balanceLoadSmallInc = 10;          // Default small increment (Used for the Speedwheel).

        /// <summary>
        /// Like the plain speed group, readConfigFile does not write these unit-less balance speed
        /// fields; only the _kph and _mph variants are read.
        /// </summary>
        double balanceSpeedMax = 20;
        double balanceSpeedMin = -20;
        double balanceSpeedLargeInc = 1;      // Default large increment (Used for (+) and (-) buttons).
        double balanceSpeedSmallInc = 0.1;       // Default small increment (Used for the Speedwheel).

        double balanceSpeedMax_kph= 20;
        double balanceSpeedMin_kph = -20;
        double balanceSpeedLargeInc_kph = 1;      // Default large increment to 1kph (Used for (+) and (-) buttons).
        double balanceSpeedSmallInc_kph = 0.1;       // Default small increment to 0.1kph (Used for the Speedwheel).

        double balanceSpeedMax_mph = 10;
        double balanceSpeedMin_mph = -10;
        double balanceSpeedLargeInc_mph = 1;      // Default large increment to 1mph (Used for (+) and (-) buttons).
        double balanceSpeedSmallInc_mph = 0.1;       // Default small increment to 0.1mph (Used for the Speedwheel).

        /// <summary>
        /// Every recognised version reads these three flags.
        /// </summary>
        bool in4wdMode = true;
        bool masterIsController = false;
        bool isA4wdBed = true;
        //Length of bed for 4wd in meters
        double bedLength_Max = 3.5;
        /// <summary>
        /// The bed length range is read from keys with an (m) suffix.
        /// </summary>
        double bedLength_Min = 2.25;
        /// <summary>
        /// Read only from files of version 1.0b onward; the setter accepts only 12-character
        /// values.
        /// </summary>
        string edm_BluetoothAddress = "000000000000";
        /// <summary>
        /// Read from version 1.0c onward, directly into the field.
        /// </summary>
        string model_PDA = "MOTOROLA65";
        string comsMethod = "BLUETOOTH";
        /// <summary>
        /// Only a 1.0e file sets this; 1.0f and 1.0g files leave the default in place.
        /// </summary>
        string speedControl = "road";
        /// <summary>
        /// A 1.0e file fills only fanMode1, from its single FanMode key; 1.0f and 1.0g files fill
        /// both.
        /// </summary>
        string fanMode1 = "STATE_PC";
        string fanMode2 = "STATE_PC";
        /// <summary>
        /// Read from 1.0f and 1.0g files only.
        /// </summary>
        double gearRatio = 1;

        /// <summary>
        /// No key in readConfigFile sets this; it changes only through ServerIpAddress.
        /// </summary>
        string serveripAddress = "192.168.3.3";
        /// <summary>
        /// Read from version 1.0d onward through DEMO_MODE.
        /// </summary>
        bool demoMode = false;

        /// <summary>
        /// Set once by the static constructor before any static member is used; every path property
        /// concatenates onto it.
        /// </summary>
        static string applicationPathname;          // Path name without the application's filename appended (May change if a new 
		// version is installed)
        ushort featureLevel = 0;


        #endregion
        #endregion

        #region Public Procedures

        /// <summary>
        /// Returns true whenever Config.DAT exists under the application directory; after
        /// markConverted renames it, this returns false.
        /// </summary>
        public static bool oldConfigExists()                                       // Do we need to convert from an old Version 1.0a to 1.0b config file?
        {
            return File.Exists(ConfigFileConverter.ConfigFullPath);
        }

        public static void markConverted()                                           // Protect the original config file from being converted a second time.
        {
            // Skipped when Config.DAT is absent, so a second call does nothing.
            if (File.Exists(ConfigFileConverter.ConfigFullPath))
            {
                // Same folder, new extension. File.Move throws if Config.CONV already exists, and
                // nothing here catches that exception.
                string ConFullPath = applicationPathname + @"\Configuration\Config.CONV";
                File.Move(ConfigFileConverter.ConfigFullPath, ConFullPath);
            }
        }
        /// <summary>
        /// Written from the file for versions 1.0d and later.
        /// </summary>
        public bool DEMO_MODE
        {
            set { demoMode = value; }
            get { return demoMode; }
        }

        public string ConfigVersion
        {
            get { return configVersion; }
        }

        public static string ApplicationPathname                                    // Path name without the application's filename appended (May change if a new 
        { get { return applicationPathname; } }                                    // version is installed)

        /// <summary>
        /// Builds the path from the static directory with a backslash separator; a directory of
        /// C:\App gives C:\App\Configuration\Config.DAT.
        /// </summary>
        public static string ConfigFullPath
        { get { return applicationPathname + @"\Configuration\Config.DAT"; } }

        /// <summary>
        /// These are instance properties, but they read only the static directory, so every
        /// instance returns the same paths.
        /// </summary>
        public string LogFullPath
        { get { return applicationPathname + @"\Error Log.TXT"; } }

        public string BootCheckFullPath
        { get { return applicationPathname + @"\BootCheck.TXT"; } }

        /// <summary>
        /// Ends with a backslash, so a sound file name can be appended directly.
        /// </summary>
        public string SoundsFullPath
        { get { return applicationPathname + @"\Sounds\"; } }

        public bool AllowSounds
        {
            set { allowSounds = value; }
            get { return allowSounds; }
        }

        public double RollerDiameter
        {
            set { rollerDiameter = value; }
            get { return rollerDiameter; }
        }

        /// <summary>
        /// Derived from RollerDiameter through π rather than stored. A diameter of 0.218 gives
        /// about 0.6849 on get, and setting 0.6849 stores about 0.218 as the diameter.
        /// </summary>
        public double RollerCircumfirence
        {
            set { RollerDiameter = (value / Math.PI); }
            get { return (RollerDiameter * Math.PI); }
        }

      
        public string SpeedUnits
        {
            set { speedUnits = value; }
            get { return speedUnits; }
        }

        public string SpeedResolution
        {
            set { speedResolution = value; }
            get { return speedResolution; }
        }

        public double SpeedMax
        {
            set { speedMax = value; }
            get { return speedMax; }
        }
        public double SpeedMin
        {
            set { speedMin = value; }
            get { return speedMin; }
        }

        public double SpeedFineLargeInc
        {
            set { speedFineLargeInc = value; }
            get { return speedFineLargeInc; }
        }

        public double SpeedFineSmallInc
        {
            set { speedFineSmallInc = value; }
            get { return speedFineSmallInc; }
        }

        public double SpeedCoarseLargeInc
        {
            set { speedCoarseLargeInc = value; }
            get { return speedCoarseLargeInc; }
        }

        public double SpeedCoarseSmallInc
        {
            set { speedCoarseSmallInc = value; }
            get { return speedCoarseSmallInc; }
        }



        /// <summary>
        /// The _kph, _mph and _rpm properties are the ones readConfigFile writes through.
        /// </summary>
        public double SpeedMax_kph
        {
            set { speedMax_kph = value; }
            get { return speedMax_kph; }
        }
        public double SpeedMin_kph
        {
            set { speedMin_kph = value; }
            get { return speedMin_kph; }
        }

        public double SpeedFineLargeInc_kph
        {
            set { speedFineLargeInc_kph = value; }
            get { return speedFineLargeInc_kph; }
        }

        public double SpeedFineSmallInc_kph
        {
            set { speedFineSmallInc_kph = value; }
            get { return speedFineSmallInc_kph; }
        }

        public double SpeedCoarseLargeInc_kph
        {
            set { speedCoarseLargeInc_kph = value; }
            get { return speedCoarseLargeInc_kph; }
        }

        public double SpeedCoarseSmallInc_kph
        {
            set { speedCoarseSmallInc_kph = value; }
            get { return speedCoarseSmallInc_kph; }
        }


    



        public double SpeedMax_mph
        {
            set { speedMax_mph = value; }
            get { return speedMax_mph; }
        }
        public double SpeedMin_mph
        {
            set { speedMin_mph = value; }
            get { return speedMin_mph; }
        }

        public double SpeedFineLargeInc_mph
        {
            set { speedFineLargeInc_mph = value; }
            get { return speedFineLargeInc_mph; }
        }

        public double SpeedFineSmallInc_mph
        {
            set { speedFineSmallInc_mph = value; }
            get { return speedFineSmallInc_mph; }
        }

        public double SpeedCoarseLargeInc_mph
        {
            set { speedCoarseLargeInc_mph = value; }
            get { return speedCoarseLargeInc_mph; }
        }

        public double SpeedCoarseSmallInc_mph
        {
            set { speedCoarseSmallInc_mph = value; }
            get { return speedCoarseSmallInc_mph; }
        }

       // RPM

        public double SpeedMax_rpm
        {
            set { speedMax_rpm = value; }
            get { return speedMax_rpm; }
        }

        public double SpeedMin_rpm
        {
            set { speedMin_rpm = value; }
            get { return speedMin_rpm; }
        }

        public double SpeedFineLargeInc_rpm
        {
            set { speedFineLargeInc_rpm = value; }
            get { return speedFineLargeInc_rpm; }
        }

        public double SpeedFineSmallInc_rpm
        {
            set { speedFineSmallInc_rpm = value; }
            get { return speedFineSmallInc_rpm; }
        }

        public double SpeedCoarseLargeInc_rpm
        {
            set { speedCoarseLargeInc_rpm = value; }
            get { return speedCoarseLargeInc_rpm; }
        }

        public double SpeedCoarseSmallInc_rpm
        {
            set { speedCoarseSmallInc_rpm = value; }
            get { return speedCoarseSmallInc_rpm; }
        }





        public double RampRateMax
        {
            set { rampRateMax = value; }
            get { return rampRateMax; }
        }

        public double RampRateMin
        {
            set { rampRateMin = value; }
            get { return rampRateMin; }
        }

        public double RampRateLargeInc
        {
            set { rampRateLargeInc = value; }
            get { return rampRateLargeInc; }
        }

        public double RampRateSmallInc
        {
            set { rampRateSmallInc = value; }
            get { return rampRateSmallInc; }
        }


        public string LoadResolution
        {
            set { loadResolution = value; }
            get { return loadResolution; }
        }

        public double LoadMax
        {
            set { loadMax = value; }
            get { return loadMax; }
        }

        public double LoadMin
        {
            set { loadMin = value; }
            get { return loadMin; }
        }
        
		
        public double LoadFineLargeInc
        {
            set { loadFineLargeInc = value; }
            get { return loadFineLargeInc; }
        }

        public double LoadFineSmallInc
        {
            set { loadFineSmallInc = value; }
            get { return loadFineSmallInc; }
        }

        public double LoadCoarseLargeInc
        {
            set { loadCoarseLargeInc = value; }
            get { return loadCoarseLargeInc; }
        }

        public double LoadCoarseSmallInc
        {
            set { loadCoarseSmallInc = value; }
            get { return loadCoarseSmallInc; }
        }

        /// <summary>
        /// readConfigFile writes this field directly rather than through the setter; both paths
        /// store the value unchanged.
        /// </summary>
        public bool In4wdMode
        {
            set { in4wdMode = value; }
            get { return in4wdMode; }
        }

        public bool MasterIsController
        {
            set { masterIsController = value; }
            get { return masterIsController; }
        }

        public bool IsA4wdBed
        {
            set { isA4wdBed = value; }
            get { return isA4wdBed; }
        }





        public double BedLength_Max
        {
            set { bedLength_Max = value; }
            get { return bedLength_Max; }
        }
        public double BedLength_Min
        {
            set { bedLength_Min = value; }
            get { return bedLength_Min; }
        }








        /// <summary>
        /// readConfigFile writes the balance fields directly and bypasses these setters, which
        /// store the value unchanged anyway.
        /// </summary>
        public double BalanceLoadMax
        {
            set { balanceLoadMax = value; }
            get { return balanceLoadMax; }
        }

        public double BalanceLoadMin
        {
            set { balanceLoadMin = value; }
            get { return balanceLoadMin; }
        }

        public double BalanceLoadLargeInc
        {
            set { balanceLoadLargeInc = value; }
            get { return balanceLoadLargeInc; }
        }
        
        public double BalanceLoadSmallInc
        {
            set { balanceLoadSmallInc = value; }
            get { return balanceLoadSmallInc; }
        }




        public double BalanceSpeedMax
        {
            set { balanceSpeedMax = value; }
            get { return balanceSpeedMax; }
        }

        public double BalanceSpeedMin
        {
            set { balanceSpeedMin = value; }
            get { return balanceSpeedMin; }
        }

        public double BalanceSpeedLargeInc
        {
            set { balanceSpeedLargeInc = value; }
            get { return balanceSpeedLargeInc; }
        }
        
        public double BalanceSpeedSmallInc
        {
            set { balanceSpeedSmallInc = value; }
            get { return balanceSpeedSmallInc; }
        }



        public double BalanceSpeedMax_kph
        {
            set { balanceSpeedMax_kph = value; }
            get { return balanceSpeedMax_kph; }
        }

        public double BalanceSpeedMin_kph
        {
            set { balanceSpeedMin_kph = value; }
            get { return balanceSpeedMin_kph; }
        }

        public double BalanceSpeedLargeInc_kph
        {
            set { balanceSpeedLargeInc_kph = value; }
            get { return balanceSpeedLargeInc_kph; }
        }

        public double BalanceSpeedSmallInc_kph
        {
            set { balanceSpeedSmallInc_kph = value; }
            get { return balanceSpeedSmallInc_kph; }
        }


        public double BalanceSpeedMax_mph
        {
            set { balanceSpeedMax_mph = value; }
            get { return balanceSpeedMax_mph; }
        }

        public double BalanceSpeedMin_mph
        {
            set { balanceSpeedMin_mph = value; }
            get { return balanceSpeedMin_mph; }
        }

        public double BalanceSpeedLargeInc_mph
        {
            set { balanceSpeedLargeInc_mph = value; }
            get { return balanceSpeedLargeInc_mph; }
        }

        public double BalanceSpeedSmallInc_mph
        {
            set { balanceSpeedSmallInc_mph = value; }
            get { return balanceSpeedSmallInc_mph; }
        }


        /// <summary>
        /// A value whose length is not 12 is dropped silently and the previous address is kept; an
        /// 11-character string, for example, leaves the field unchanged.
        /// </summary>
        public string EDM_BluetoothAddress
        {
            set
            {
                // A null value throws here on Length. During readConfigFile, a missing
                // EDMBluetoothAddress key passes null, the exception reaches the catch, and the
                // whole read returns false.
                if (value.Length == 12)
                {
                    edm_BluetoothAddress = value;
                }
            }
            get { return edm_BluetoothAddress; }
        }

        public string Model_PDA
        {
            set { model_PDA = value; }
            get { return model_PDA; }
        }

        public string ComsMethod
        {
            set { comsMethod = value; }
            get { return comsMethod; }
        }

        public string SpeedControl
        {
            set { speedControl = value; }
            get { return speedControl; }
        }

        public string FanMode1
        {
            set { fanMode1 = value; }
            get { return fanMode1; }
        }
        public string FanMode2
        {
            set { fanMode2 = value; }
            get { return fanMode2; }
        }

        public double GearRatio
        {
            set { gearRatio = value; }
            get { return gearRatio; }
        }

        public string ServerIpAddress
        {
            set { serveripAddress = value; }
            get { return serveripAddress; }
        }

        /// <summary>
        /// Read only from 1.0g files through Convert.ToUInt16, so a value outside 0 to 65535 throws
        /// and fails the read.
        /// </summary>
        public ushort FeatureLevel
        {
            set { featureLevel = value; }
            get { return featureLevel; }
        }

       

        #endregion

        #region Private Procedures

        /// <summary>
        /// Runs once, before the first use of any static member or instance, so applicationPathname
        /// is set before any path is built. It takes the directory of the first module of the
        /// executing assembly.
        /// </summary>
        static ConfigFileConverter()
        {
            applicationPathname = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
        }
        /// <summary>
        /// Returns true only when Config.DAT exists and readConfigFile accepts its version and
        /// parses it. Each failure adds one warning line to the log and returns false.
        /// </summary>
        public bool load()
        {
            bool ret = false;

            if (File.Exists(ConfigFileConverter.ConfigFullPath))
            {
                if (readConfigFile(ConfigFileConverter.ConfigFullPath) == true)
                {
                    ret = true;
                }
                else
                {
                    log("WARNING -> Could not load Master config file - File invalid");
                }
            }
            else
            {
                log("WARNING -> Could not load Master config file - CRC invalid");
            }
            return ret;
        }

        /// <summary>
        /// Reads settings in a fixed key order through readDataLine, which searches forward only.
        /// Keys must therefore appear in the file in the order read here. A key placed before the
        /// previous one is missed and converted from null, and the stream rewinds so that the next
        /// key is searched from the top.
        /// </summary>
        public bool readConfigFile(string fullPathName)
        {
            // Opened before the try, so a missing or locked file throws straight to the caller
            // instead of making this return false.
            StreamReader sr = File.OpenText(fullPathName);
            ; bool result;

            try
            {
                // The version key is searched first, and its value picks which later keys are
                // read. Convert.ToString passes a null result through, and a null or unrecognised
                // version falls to the default case.
                string versionFound = Convert.ToString(readDataLine(sr, "Config file version"));

                switch (versionFound)
                {
                    case "1.0a":
                    case "1.0b":
                    case "1.0c":
                    case "1.0d":
                    case "1.0e":
                    case "1.0f":
                    case "1.0g":

                        // Every recognised version shares this block. Convert turns a missing
                        // key's null into false or 0 rather than throwing. A value that is present
                        // but badly formatted throws FormatException and fails the read through
                        // the catch. Numbers are parsed with the current culture, so the decimal
                        // separator in the file must match it.
                        AllowSounds = Convert.ToBoolean(readDataLine(sr, "AllowSounds"));
                        RollerDiameter = Convert.ToDouble(readDataLine(sr, "RollerDiameter"));
                        
                        SpeedUnits = Convert.ToString(readDataLine(sr, "SpeedUnits"));
                        SpeedResolution = Convert.ToString(readDataLine(sr, "SpeedResolution"));

                        // Only the unit-specific speed groups are filled; the unit-less SpeedMax
                        // group keeps its defaults.
                        SpeedMax_kph = Convert.ToDouble(readDataLine(sr, "SpeedMax(kph)"));
                        SpeedMin_kph = Convert.ToDouble(readDataLine(sr, "SpeedMin(kph)"));
                        SpeedFineLargeInc_kph = Convert.ToDouble(readDataLine(sr, "SpeedFineLargeInc(kph)"));
                        SpeedFineSmallInc_kph = Convert.ToDouble(readDataLine(sr, "SpeedFineSmallInc(kph)"));
                        SpeedCoarseLargeInc_kph = Convert.ToDouble(readDataLine(sr, "SpeedCoarseLargeInc(kph)"));
                        SpeedCoarseSmallInc_kph = Convert.ToDouble(readDataLine(sr, "SpeedCoarseSmallInc(kph)"));


                        SpeedMax_mph = Convert.ToDouble(readDataLine(sr, "SpeedMax(mph)"));
                        SpeedMin_mph = Convert.ToDouble(readDataLine(sr, "SpeedMin(mph)"));
                        SpeedFineLargeInc_mph = Convert.ToDouble(readDataLine(sr, "SpeedFineLargeInc(mph)"));
                        SpeedFineSmallInc_mph = Convert.ToDouble(readDataLine(sr, "SpeedFineSmallInc(mph)"));
                        SpeedCoarseLargeInc_mph = Convert.ToDouble(readDataLine(sr, "SpeedCoarseLargeInc(mph)"));
                        SpeedCoarseSmallInc_mph = Convert.ToDouble(readDataLine(sr, "SpeedCoarseSmallInc(mph)"));

                        // RPM

                        SpeedMax_rpm = Convert.ToDouble(readDataLine(sr, "SpeedMax(rpm)"));
                        SpeedMin_rpm = Convert.ToDouble(readDataLine(sr, "SpeedMin(rpm)"));
                        SpeedFineLargeInc_rpm = Convert.ToDouble(readDataLine(sr, "SpeedFineLargeInc(rpm)"));
                        SpeedFineSmallInc_rpm = Convert.ToDouble(readDataLine(sr, "SpeedFineSmallInc(rpm)"));
                        SpeedCoarseLargeInc_rpm = Convert.ToDouble(readDataLine(sr, "SpeedCoarseLargeInc(rpm)"));
                        SpeedCoarseSmallInc_rpm = Convert.ToDouble(readDataLine(sr, "SpeedCoarseSmallInc(rpm)"));
                        

                        RampRateMax = Convert.ToDouble(readDataLine(sr, "RampRateMax"));
                        RampRateMin = Convert.ToDouble(readDataLine(sr, "RampRateMin"));
                        RampRateLargeInc = Convert.ToDouble(readDataLine(sr, "RampRateLargeInc"));
                        RampRateSmallInc = Convert.ToDouble(readDataLine(sr, "RampRateSmallInc"));
                        
                        LoadResolution = Convert.ToString(readDataLine(sr, "LoadResolution"));
                        LoadMax = Convert.ToDouble(readDataLine(sr, "LoadMax"));
                        LoadMin = Convert.ToDouble(readDataLine(sr, "LoadMin"));
                        LoadFineLargeInc = Convert.ToDouble(readDataLine(sr, "LoadFineLargeInc"));
                        // These two lines assign the fields directly; the setters would store the
                        // same value.
                        loadFineSmallInc = Convert.ToDouble(readDataLine(sr, "LoadFineSmallInc"));
                        LoadCoarseLargeInc = Convert.ToDouble(readDataLine(sr, "LoadCoarseLargeInc"));
                        loadCoarseSmallInc = Convert.ToDouble(readDataLine(sr, "LoadCoarseSmallInc"));

                        in4wdMode = Convert.ToBoolean(readDataLine(sr, "In4wdMode"));
                        masterIsController = Convert.ToBoolean(readDataLine(sr, "MasterIsController"));
                        isA4wdBed = Convert.ToBoolean(readDataLine(sr, "IsA4wdBed"));
                        bedLength_Max = Convert.ToDouble(readDataLine(sr, "BedLength_Max(m)"));
                        bedLength_Min = Convert.ToDouble(readDataLine(sr, "BedLength_Min(m)"));

                        balanceLoadMax = Convert.ToDouble(readDataLine(sr, "BalanceLoadMax"));
                        balanceLoadMin = Convert.ToDouble(readDataLine(sr, "BalanceLoadMin"));
                        balanceLoadLargeInc = Convert.ToDouble(readDataLine(sr, "BalanceLoadLargeInc"));
                        balanceLoadSmallInc = Convert.ToDouble(readDataLine(sr, "BalanceLoadSmallInc"));


                        // No unit-less or rpm balance speed keys are read.
                        balanceSpeedMax_kph = Convert.ToDouble(readDataLine(sr, "BalanceSpeedMax(kph)"));
                        balanceSpeedMin_kph = Convert.ToDouble(readDataLine(sr, "BalanceSpeedMin(kph)"));
                        balanceSpeedLargeInc_kph = Convert.ToDouble(readDataLine(sr, "BalanceSpeedLargeInc(kph)"));
                        balanceSpeedSmallInc_kph = Convert.ToDouble(readDataLine(sr, "BalanceSpeedSmallInc(kph)"));

                        balanceSpeedMax_mph = Convert.ToDouble(readDataLine(sr, "BalanceSpeedMax(mph)"));
                        balanceSpeedMin_mph = Convert.ToDouble(readDataLine(sr, "BalanceSpeedMin(mph)"));
                        balanceSpeedLargeInc_mph = Convert.ToDouble(readDataLine(sr, "BalanceSpeedLargeInc(mph)"));
                        balanceSpeedSmallInc_mph = Convert.ToDouble(readDataLine(sr, "BalanceSpeedSmallInc(mph)"));

                        // v1.0b
                        if ((versionFound == "1.0b") || (versionFound == "1.0c") || 
                            (versionFound == "1.0d")|| 
                            (versionFound == "1.0e")|| 
                            (versionFound == "1.0f")|| 
                            (versionFound == "1.0g"))
                        {
                            // Versions from 1.0b add the EDM address. The setter ignores a value
                            // that is not 12 characters long, and a missing key throws in the
                            // setter, which fails the read.
                            EDM_BluetoothAddress = Convert.ToString(readDataLine(sr, "EDMBluetoothAddress"));
                        }
                        // v1.0c
                        if ((versionFound == "1.0c") || 
                            (versionFound == "1.0d") || 
                            (versionFound == "1.0e")|| 
                            (versionFound == "1.0f")|| 
                            (versionFound == "1.0g"))
                        {
                            // Added in 1.0c.
                            model_PDA = Convert.ToString(readDataLine(sr, "PDAModel"));
                        }
                        // v1.0d
                        if ((versionFound == "1.0d") || 
                            (versionFound == "1.0e") || 
                            (versionFound == "1.0f") || 
                            (versionFound == "1.0g"))
                        {
                            // Added in 1.0d.
                            DEMO_MODE = Convert.ToBoolean(readDataLine(sr, "DemoMode"));  // DEMO MODE
                        }
                        // v1.0e
                        if (versionFound == "1.0e")            
                        {
                            // Only 1.0e stores a single fan mode under FanMode and has
                            // SpeedControl. Its fan value goes to FanMode1, and FanMode2 keeps its
                            // default.
                            SpeedControl = Convert.ToString(readDataLine(sr, "SpeedControl"));
                            FanMode1 = Convert.ToString(readDataLine(sr, "FanMode"));              // No need to change anything, these match the structure
                        }
                        //v1.0f
                        if (versionFound == "1.0f" || versionFound == "1.0g")            
                        {
                            // 1.0f and 1.0g replace the single FanMode key with FanMode1 and
                            // FanMode2 and add GearRatio; neither version reads SpeedControl.
                            FanMode1 = Convert.ToString(readDataLine(sr, "FanMode1"));
                            FanMode2 = Convert.ToString(readDataLine(sr, "FanMode2"));
                            GearRatio = Convert.ToDouble(readDataLine(sr, "GearRatio"));
                            
                        }

                        if (versionFound == "1.0g")
                        {
                            // FeatureLevel exists only in 1.0g files.
                            FeatureLevel = Convert.ToUInt16(readDataLine(sr, "FeatureLevel"));
                        }
                            

                        // The reader is closed on each exit path: here on success, in the default
                        // case for an unknown version, and in the catch on any parse failure.
                        sr.Close();
                        result = true;                                          // End of Version 1.0g Structure
                        break;


                    default:
                        if (sr != null)
                        {
                            sr.Close();
                        }
                        result = false;

                        break;

                }   // End Switch

            }	// End Try

            catch
            {
                if (sr != null)
                {
                    sr.Close();
                }
                result = false;

            }	// End Catch

            return (result);
        }

        /// <summary>
        /// Scans forward from the stream's current position for the first line that starts with
        /// title, then returns the text two characters past that line's last '='. For
        /// "RollerDiameter = 0.218" the last '=' is at index 15, so the value starts at index 17
        /// and is "0.218". On a miss it returns null and rewinds the stream to the start.
        /// </summary>
        private String readDataLine(StreamReader stream, string title)              // Search stream looking for title, return its value
        {
            // Starting from an empty string makes the first loop pass test nothing and go straight
            // to ReadLine, because the for update runs before the condition is checked again.
            string value = "";
            String found = null;


            for (; (value != null); value = stream.ReadLine())						                // Repeat till end of File (EOF)
            {
                // Matching is a prefix test, so a longer key that begins with title also matches,
                // and the first such line after the current position wins.
                if ((value.Length >= title.Length))						// Testing title?
                {
                    if (value.Substring(0, title.Length) == title)		// Title found?
                    {
                        break;
                    }
                }
            }

            if (value != null)                                                                          // Title found?
            {
                // Expects the form "key = value" with one space after '='. With no '=' in the
                // line, LastIndexOf gives -1 and the result is the line from index 1. A line
                // ending in '=' makes Substring throw, which fails readConfigFile.
                found = value.Substring(value.LastIndexOf("=") + 2);	                                // Yes, return value
            }
            else
            {
                // DiscardBufferedData is needed after moving BaseStream; without it the reader
                // would keep returning text already buffered from the old position.
                stream.BaseStream.Position = 0;                                                         // No, the next title is looked for from the start
                stream.DiscardBufferedData();
            }
            return (found);
        }
#endregion

#region Misc Procedures

        /// <summary>
        /// Opens the log, appends one line and closes it on every call, so each message reaches the
        /// file at once. The line holds the current time, the release version and the message.
        /// </summary>
        public void log(string message)
        {
            StreamWriter sw = File.AppendText(SYS_Config.LogFullPath);
            sw.WriteLine(DateTime.Now.ToString() + " > Version " + SYS_Version.ReleaseVersionString + " > " + message);
            sw.Flush();
            sw.Close();
        }
#endregion
    }
}
