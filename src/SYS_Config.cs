/*
 * Keeps the application's settings as named values in one group of an OpenNETCF XML settings file
 * in the program folder, and exposes each one as a static property. Reads go through getProperty,
 * which tries a hashtable cache, then the file, then a fallback for that property. Writes go
 * through setProperty, which updates the file and the cache together. save writes to disk only
 * when the battery allows, and load must run first because it builds the settings object and fills
 * a missing group. Changing the speed unit copies per-unit limits into live fields and passes them
 * on to data objects.
 */
using System;
using System.Reflection;
using System.IO;
using System.Collections;

using System.Windows.Forms;
using Microsoft.WindowsMobile.Status;

using OpenNETCF.AppSettings;



namespace CommandModule
{
    internal static class SYS_Config
    {
        /// <summary>
        /// Each member's name is the text stored under the ComsMethod key, and
        /// ComsMethod_ConvertFromString maps that text back; the explicit numbers 0 to 2 are fixed.
        /// </summary>
        public enum ComsMethodTypes
        {
            SERIAL    = 0x00,
            BLUETOOTH = 0x01,
            WIFI      = 0x02
        }

        /// <summary>
        /// Stored under PDAModel as the member name, not the number. The unnumbered members count
        /// on from unknown = 0, so IPAQ_112 is 1 and MOTOROLA65 is 4, and Model_PDA exposes that
        /// number as an int.
        /// </summary>
        public enum Model_PDA_Types
        {
            unknown = 0x00,
            IPAQ_112,
            ARCHER_14803,
            DAPTECH_2240,
            MOTOROLA65
        }


        /// <summary>
        /// Every key this class reads or writes lives in this single group; readConfigFile adds the
        /// group and fills it when the file lacks it.
        /// </summary>
        static private String CONFIG_SYSTEM_GROUP     = "PdaSettings";

        /// <summary>
        /// Stays null until readConfigFile assigns it, and stays null if every attempt in
        /// createSettingsFile fails. getProperty, setProperty and save dereference it without a
        /// check, so load must come before any property access.
        /// </summary>
        static private SettingsFile settings          = null;
        /// <summary>
        /// Maps a setting name to the last value read or written. Entries are not cleared when
        /// readConfigFile replaces settings, so a value cached before a reload is still returned
        /// after it.
        /// </summary>
        static private System.Collections.Hashtable lookupCache = new System.Collections.Hashtable();

        /// <summary>
        /// Directory of the first module of the running assembly, computed once when the type
        /// initialises; every file path below appends a backslash and a name to it.
        /// </summary>
        static private String applicationPathname = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);


        /// <summary>
        /// As with the other persisted properties, a read goes through the cache and then the file,
        /// and gives false when the key is absent. A write changes memory only, until save runs.
        /// </summary>
        static public bool DEMO_MODE
        {
            get  { return (bool)getProperty("DemoMode", false);  }
            set  { setProperty("DemoMode", value);               }
        }



        static public String ApplicationPathname { get { return applicationPathname; } }
        /// <summary>
        /// No setter exists, so this returns what readConfigFile's default or converted group
        /// stored, or the fallback text when the key is missing.
        /// </summary>
        static public String ConfigVersion       { get { return getProperty("ConfigVersion", "1.0g").ToString(); }  }
        /// <summary>
        /// These paths are rebuilt from applicationPathname on each read. SoundsFullPath ends with
        /// a separator so a file name can be appended to it directly.
        /// </summary>
        static public String LogFullPath         { get { return applicationPathname + "\\" + "Error Log.TXT"  ; }  }
        static public String BootCheckFullPath   { get { return applicationPathname + "\\" + "BootCheck.TXT"  ; }  }
        static public String ExitCheckFullPath   { get { return applicationPathname + "\\" + "ExitCheck.TXT"  ; }  }
        static public String SoundsFullPath      { get { return applicationPathname + "\\" + "Sounds\\"  ; }  }

        //------------------------------------------------

        private static Object getProperty(String name, Object defaultValue)
        {
            // Lookup order is cache, then file, then defaultValue. A null from the file is not
            // cached, so a missing key is looked up in the file again on every read. The default
            // itself never enters the cache or the file.
            Object value;

            if (lookupCache.Contains(name))
            {
                value = lookupCache[name];
            }
            else
            {
                // Callers cast or convert the returned object, so whatever is stored under a key
                // must suit the property that reads it.
                value = settings.GetSetting(CONFIG_SYSTEM_GROUP, name).Value;
                if (value != null)
                {
                    lookupCache.Add(name, value);  // put it in the cache
                }
            }

            if (value == null)
            {
                value = defaultValue;
            }

            return value;
        }

        private static void setProperty(String name, Object value)
        {
            // The file's in-memory group is updated first and the cache second, which keeps both
            // in step; nothing reaches disk until save is called.
            settings.Groups[CONFIG_SYSTEM_GROUP].Settings[name].Value = value; 

            // Hashtable.Add throws on a key that is already present, so an existing entry is
            // overwritten through the indexer instead.
            if (lookupCache.Contains(name))
            {
                lookupCache[name] = value;
            }
            else
            {
                lookupCache.Add(name, value);  // put it in the cache
            }
        }

        //------------------------------------------------
        static public bool  AllowSounds          { get { return (bool)getProperty("AllowSounds", true); }  set { setProperty("AllowSounds", value); } }

        /// <summary>
        /// RollerCircumfirence shares the RollerDiameter key. Reading it multiplies the stored
        /// diameter by pi and writing it divides by pi. With the fallback of 0.218 the
        /// circumference reads about 0.6849, and setting 0.6849 stores a diameter of about 0.218.
        /// </summary>
        static public double RollerDiameter      { get { return (double)getProperty("RollerDiameter", 0.218); }  set { setProperty("RollerDiameter", value); } }
        static public double RollerCircumfirence { get { return (double)getProperty("RollerDiameter", 0.218) * Math.PI; }  set { setProperty("RollerDiameter", value/Math.PI); } }
       
        /// <summary>
        /// The unit lives only in the speedUnits field and is never read from the settings file.
        /// Each run starts from the UNITS built with kph until something assigns this property.
        /// </summary>
        static public UNITS_TYPE SpeedUnits
        {
            get { return speedUnits.value; }
            set
            {
                // The field is set before the switch, so the branch taken follows the new unit.
                // Each branch then copies that unit's stored limits and steps into the live Speed
                // fields that the rest of the class hands out.
                speedUnits.value = value;
                switch (speedUnits.value)
                {
                    case UNITS_TYPE.rpm:
                        SpeedMax = SpeedMax_rpm;
                        SpeedMin = SpeedMin_rpm;
                        SpeedFineLargeInc   = SpeedFineLargeInc_rpm;
                        SpeedFineSmallInc   = SpeedFineSmallInc_rpm;
                        SpeedCoarseLargeInc = SpeedCoarseLargeInc_rpm;
                        SpeedCoarseSmallInc = SpeedCoarseSmallInc_rpm;
                        break;
                    // pitRevsps leaves every live limit as it was. The rpm branch above also
                    // leaves the BalanceSpeed fields holding whatever the previous unit set.
                    case UNITS_TYPE.pitRevsps:
                        break;
                    // Only kph and mph refresh the BalanceSpeed limits too. For example, switching
                    // to mph with no stored overrides gives SpeedMax 125, SpeedMin 3 and balance
                    // limits of -10 to 10.
                    case UNITS_TYPE.kph:
                        SpeedMax = SpeedMax_kph;
                        SpeedMin = SpeedMin_kph;
                        SpeedFineLargeInc   = SpeedFineLargeInc_kph;
                        SpeedFineSmallInc   = SpeedFineSmallInc_kph;
                        SpeedCoarseLargeInc = SpeedCoarseLargeInc_kph;
                        SpeedCoarseSmallInc = SpeedCoarseSmallInc_kph;
                        BalanceSpeedMax = BalanceSpeedMax_kph;
                        BalanceSpeedMin = BalanceSpeedMin_kph;
                        BalanceSpeedLargeInc  = BalanceSpeedLargeInc_kph;
                        BalanceSpeedSmallInc  = BalanceSpeedSmallInc_kph;
                        break;
                    case UNITS_TYPE.mph:
                        SpeedMax = SpeedMax_mph;
                        SpeedMin = SpeedMin_mph;
                        SpeedFineLargeInc   = SpeedFineLargeInc_mph;
                        SpeedFineSmallInc   = SpeedFineSmallInc_mph;
                        SpeedCoarseLargeInc = SpeedCoarseLargeInc_mph;
                        SpeedCoarseSmallInc = SpeedCoarseSmallInc_mph;
                        BalanceSpeedMax = BalanceSpeedMax_mph;
                        BalanceSpeedMin = BalanceSpeedMin_mph;
                        BalanceSpeedLargeInc  = BalanceSpeedLargeInc_mph;
                        BalanceSpeedSmallInc  = BalanceSpeedSmallInc_mph;
                        break;
                }
            }
        }

        /// <summary>
        /// Switches every speed field to a new unit. Assigning SpeedUnits first matters: it reloads
        /// SpeedMin, SpeedMax and the balance limits, which the SetUnits calls below then pass on.
        /// Calling SetUnits first would hand over the old unit's range.
        /// </summary>
        static public void SpeedUnitsGlobalChange(UNITS_TYPE newType)
        {
            switch (newType)
            {
                case UNITS_TYPE.rpm:
                    {
                        SpeedUnits = UNITS_TYPE.rpm;
                        // The controller speed reading gets a fixed range of 0 to 9999 in every
                        // unit; only its step sizes follow the unit.
                        SYS_Data.DState.PIT_ControllerSpeed.SetUnits(UNITS_TYPE.rpm, 0, 9999, SpeedFineSmallInc_rpm, SpeedFineLargeInc_rpm, SpeedCoarseSmallInc_rpm, SpeedCoarseLargeInc_rpm);
                        // rpm uses whole numbers, while kph and mph use one decimal place. In each
                        // branch DecimalPlaces is set before SetUnits.
                        SYS_Data.CMS.requestedSpeed.DecimalPlaces = 0;
                        SYS_Data.CMS.requestedSpeed.SetUnits(UNITS_TYPE.rpm, SpeedMin, SpeedMax, SpeedFineSmallInc_rpm, SpeedFineLargeInc_rpm, SpeedCoarseSmallInc_rpm, SpeedCoarseLargeInc_rpm);
                        // In rpm the balance field keeps the balance limits of the unit that was
                        // active before, because the rpm branch of SpeedUnits does not change
                        // them. It uses the rpm speed steps.
                        SYS_Data.CMS.requestedBalance.SetUnits(UNITS_TYPE.rpm, BalanceSpeedMin, BalanceSpeedMax, SpeedFineSmallInc_rpm, SpeedFineLargeInc_rpm, SpeedCoarseSmallInc_rpm, SpeedCoarseLargeInc_rpm);
                        break;
                    }
                // pitRevsps changes nothing here, not even SpeedUnits.
                case UNITS_TYPE.pitRevsps:
               {
                    break;
                }                
                case UNITS_TYPE.kph:
                    {
                        SpeedUnits = UNITS_TYPE.kph;
                        SYS_Data.DState.PIT_ControllerSpeed.SetUnits(UNITS_TYPE.kph, 0, 9999, SpeedFineSmallInc_kph, SpeedFineLargeInc_kph, SpeedCoarseSmallInc_kph, SpeedCoarseLargeInc_kph);
                        SYS_Data.CMS.requestedSpeed.DecimalPlaces = 1;
                        SYS_Data.CMS.requestedSpeed.SetUnits(UNITS_TYPE.kph, SpeedMin, SpeedMax, SpeedFineSmallInc_kph, SpeedFineLargeInc_kph, SpeedCoarseSmallInc_kph, SpeedCoarseLargeInc_kph);
                        // The balance small and large steps are passed for both the fine and the
                        // coarse pair, so resolution does not change the balance step size.
                        SYS_Data.CMS.requestedBalance.SetUnits(UNITS_TYPE.kph, BalanceSpeedMin, BalanceSpeedMax, BalanceSpeedSmallInc_kph, BalanceSpeedLargeInc_kph, BalanceSpeedSmallInc_kph, BalanceSpeedLargeInc_kph);
                        break;
                    }
                case UNITS_TYPE.mph:
                    {
                        SpeedUnits = UNITS_TYPE.mph;
                        SYS_Data.DState.PIT_ControllerSpeed.SetUnits(UNITS_TYPE.mph, 0, 9999, SpeedFineSmallInc_mph, SpeedFineLargeInc_mph, SpeedCoarseSmallInc_mph, SpeedCoarseLargeInc_mph);
                        SYS_Data.CMS.requestedSpeed.DecimalPlaces = 1;
                        SYS_Data.CMS.requestedSpeed.SetUnits(UNITS_TYPE.mph, SpeedMin, SpeedMax, SpeedFineSmallInc_mph, SpeedFineLargeInc_mph, SpeedCoarseSmallInc_mph, SpeedCoarseLargeInc_mph);
                        SYS_Data.CMS.requestedBalance.SetUnits(UNITS_TYPE.mph, BalanceSpeedMin, BalanceSpeedMax, BalanceSpeedSmallInc_mph, BalanceSpeedLargeInc_mph, BalanceSpeedSmallInc_mph, BalanceSpeedLargeInc_mph);
                        break;
                    }
            }
        }

        /// <summary>
        /// Written as the enum but read back as text: ToString of the cached or stored value goes
        /// to RESOLUTION.ConvertFromString, with coarse as the text when the key is absent.
        /// </summary>
        static public RESOLUTION_TYPE SpeedResolution
        {
            get { return RESOLUTION.ConvertFromString(getProperty("SpeedResolution", "coarse").ToString()); }
            set { setProperty("SpeedResolution", value); }
        }

        static private UNITS speedUnits = new UNITS(UNITS_TYPE.kph);
        static private RESOLUTION speedResolution = new RESOLUTION(RESOLUTION_TYPE.coarse);

        /// <summary>
        /// These starting values match the kph getters' fallbacks, so before any unit change the
        /// live limits equal kph with no stored overrides.
        /// </summary>
        static private double speedMax = 205;
        static private double speedMin = 5;
        static private double speedFineLargeInc = 5;
        static private double speedFineSmallInc = 0.5;
        static private double speedCoarseLargeInc = 10;
        static private double speedCoarseSmallInc = 1;

        /// <summary>
        /// These live values are plain fields, not settings. The SpeedUnits setter overwrites them
        /// and they are never saved.
        /// </summary>
        static public double SpeedMax { get { return speedMax; } set { speedMax = value; } }
        static public double SpeedMin { get { return speedMin; } set { speedMin = value; } }
        static public double SpeedFineLargeInc   { get { return speedFineLargeInc; }   set { speedFineLargeInc = value; } }
        static public double SpeedFineSmallInc   { get { return speedFineSmallInc; }   set { speedFineSmallInc = value; } }
        static public double SpeedCoarseLargeInc { get { return speedCoarseLargeInc; } set { speedCoarseLargeInc = value; } }
        static public double SpeedCoarseSmallInc { get { return speedCoarseSmallInc; } set { speedCoarseSmallInc = value; } }

        /// <summary>
        /// Per-unit limits kept in the file. The numbers in these getters apply only when a key is
        /// missing.
        /// </summary>
        static public double SpeedMax_kph { get { return (double)getProperty("SpeedMax_kph", 205.0); } set { setProperty("SpeedMax_kph", value); } }
        static public double SpeedMin_kph { get { return (double)getProperty("SpeedMin_kph", 5.0); } set { setProperty("SpeedMin_kph", value); } }
        static public double SpeedFineLargeInc_kph { get { return (double)getProperty("SpeedFineLargeInc_kph", 5.0); } set { setProperty("SpeedFineLargeInc_kph", value); } }
        static public double SpeedFineSmallInc_kph { get { return (double)getProperty("SpeedFineSmallInc_kph", 0.5); } set { setProperty("SpeedFineSmallInc_kph", value); } }
        static public double SpeedCoarseLargeInc_kph { get { return (double)getProperty("SpeedCoarseLargeInc_kph", 10.0); } set { setProperty("SpeedCoarseLargeInc_kph", value); } }
        static public double SpeedCoarseSmallInc_kph { get { return (double)getProperty("SpeedCoarseSmallInc_kph", 1.0); } set { setProperty("SpeedCoarseSmallInc_kph", value); } }

        static public double SpeedMax_mph { get { return (double)getProperty("SpeedMax_mph", 125.0); } set { setProperty("SpeedMax_mph", value); } }
        static public double SpeedMin_mph { get { return (double)getProperty("SpeedMin_mph", 3.0); } set { setProperty("SpeedMin_mph", value); } }
        static public double SpeedFineLargeInc_mph { get { return (double)getProperty("SpeedFineLargeInc_mph", 2.5); } set { setProperty("SpeedFineLargeInc_mph", value); } }
        static public double SpeedFineSmallInc_mph { get { return (double)getProperty("SpeedFineSmallInc_mph", 0.2); } set { setProperty("SpeedFineSmallInc_mph", value); } }
        static public double SpeedCoarseLargeInc_mph { get { return (double)getProperty("SpeedCoarseLargeInc_mph", 10.0); } set { setProperty("SpeedCoarseLargeInc_mph", value); } }
        static public double SpeedCoarseSmallInc_mph { get { return (double)getProperty("SpeedCoarseSmallInc_mph", 1.0); } set { setProperty("SpeedCoarseSmallInc_mph", value); } }

        /// <summary>
        /// These are read when SpeedUnits becomes rpm. SpeedUnitsGlobalChange also passes the rpm
        /// fine and coarse steps straight to SetUnits.
        /// </summary>
        static public double SpeedMax_rpm { get { return (double)getProperty("SpeedMax_rpm", 5000.0); } set { setProperty("SpeedMax_rpm", value); } }
        static public double SpeedMin_rpm { get { return (double)getProperty("SpeedMin_rpm", 100.0); } set { setProperty("SpeedMin_rpm", value); } }
        static public double SpeedFineLargeInc_rpm { get { return (double)getProperty("SpeedFineLargeInc_rpm", 50.0); } set { setProperty("SpeedFineLargeInc_rpm", value); } }
        static public double SpeedFineSmallInc_rpm { get { return (double)getProperty("SpeedFineSmallInc_rpm", 5.0); } set { setProperty("SpeedFineSmallInc_rpm", value); } }
        static public double SpeedCoarseLargeInc_rpm { get { return (double)getProperty("SpeedCoarseLargeInc_rpm", 100.0); } set { setProperty("SpeedCoarseLargeInc_rpm", value); } }
        static public double SpeedCoarseSmallInc_rpm { get { return (double)getProperty("SpeedCoarseSmallInc_rpm", 10.0); } set { setProperty("SpeedCoarseSmallInc_rpm", value); } }
        
        /// <summary>
        /// Ramp rate and load have a single set of values with no per-unit variants, and each read
        /// goes through getProperty.
        /// </summary>
        static public double RampRateMax      { get { return (double)getProperty("RampRateMax", 200.0);}       set { setProperty("RampRateMax", value); } }
        static public double RampRateMin      { get { return (double)getProperty("RampRateMin", 0.0);}         set { setProperty("RampRateMin", value); } }
        static public double RampRateLargeInc { get { return (double)getProperty("RampRateLargeInc", 10.0);}   set { setProperty("RampRateLargeInc", value); } }
        static public double RampRateSmallInc { get { return (double)getProperty("RampRateSmallInc", 1.0);}    set { setProperty("RampRateSmallInc", value); } }
        //-------------------------
                                                
        static public RESOLUTION_TYPE LoadResolution  { get { return RESOLUTION.ConvertFromString(getProperty("LoadResolution", "coarse").ToString()); }  set { setProperty("LoadResolution", value); } }
        /// <summary>
        /// LoadResolution, declared just above, is parsed through RESOLUTION.ConvertFromString like
        /// SpeedResolution and falls back to coarse.
        /// </summary>
        static public double LoadMax      { get { return (double)getProperty("LoadMax", 200.0);}        set { setProperty("LoadMax", value); } }
        static public double LoadMin      { get { return (double)getProperty("LoadMin", 0.0);}          set { setProperty("LoadMin", value); } }
        static public double LoadFineLargeInc   { get { return (double)getProperty("LoadFineLargeInc", 5.0);}   set { setProperty("LoadFineLargeInc", value); } }
        static public double LoadFineSmallInc   { get { return (double)getProperty("LoadFineSmallInc", 0.1);}  set { setProperty("LoadFineSmallInc", value); } }

        static public double LoadCoarseLargeInc  { get { return (double)getProperty("LoadCoarseLargeInc", 10.0);}   set { setProperty("LoadCoarseLargeInc", value); } }
        static public double LoadCoarseSmallInc  { get { return (double)getProperty("LoadCoarseSmallInc", 1.0);}   set { setProperty("LoadCoarseSmallInc", value); } }
        //-------------------------
        static public bool In4wdMode                   { get { return (bool)getProperty("In4wdMode", true);}   set { setProperty("In4wdMode", value); } }
        /// <summary>
        /// Once a key is in the file, the stored value is used instead of these fallbacks.
        /// createDefaultConfig stores In4wdMode false, MasterIsController true and IsA4wdBed false,
        /// the opposite of the fallbacks here.
        /// </summary>
        static public bool MasterIsController          { get { return (bool)getProperty("MasterIsController", false);}   set { setProperty("MasterIsController", value); } }
                                               
        static public bool IsA4wdBed              { get { return (bool)getProperty("IsA4wdBed", true);}      set { setProperty("IsA4wdBed", value); } }

        /// <summary>
        /// The property names drop the _m suffix that the keys carry. These keys must match the
        /// ones createDefaultConfig and convertConfiguration write.
        /// </summary>
        static public double BedLength_Max        { get { return (double)getProperty("BedLength_Max_m", 3.5);}  set { setProperty("BedLength_Max_m", value); } }
        static public double BedLength_Min        { get { return (double)getProperty("BedLength_Min_m", 2.25);} set { setProperty("BedLength_Min_m", value); } }

        /// <summary>
        /// By default balance load spans -9999 to 9999, with small and large steps of 10 and 100.
        /// </summary>
        static public double BalanceLoadMax       { get { return (double)getProperty("BalanceLoadMax", 9999.0);}    set { setProperty("BalanceLoadMax", value); } }
        static public double BalanceLoadMin       { get { return (double)getProperty("BalanceLoadMin", -9999.0);}   set { setProperty("BalanceLoadMin", value); } }
        static public double BalanceLoadLargeInc  { get { return (double)getProperty("BalanceLoadLargeInc", 100.0);}   set { setProperty("BalanceLoadLargeInc", value); } }
        static public double BalanceLoadSmallInc  { get { return (double)getProperty("BalanceLoadSmallInc", 10.0);}   set { setProperty("BalanceLoadSmallInc", value); } }

        /// <summary>
        /// Live balance speed limits. The SpeedUnits setter overwrites them from the _kph or _mph
        /// settings, and their starting values match the kph fallbacks.
        /// </summary>
        static private double balanceSpeedMax = 20;
        static private double balanceSpeedMin = -20;
        static private double balanceSpeedLargeInc = 1;
        static private double balanceSpeedSmallInc = 0.1;

        static public double BalanceSpeedMax { get { return balanceSpeedMax; } set { balanceSpeedMax = value; } }
        static public double BalanceSpeedMin { get { return balanceSpeedMin; } set { balanceSpeedMin = value; } }
        static public double BalanceSpeedLargeInc { get { return balanceSpeedLargeInc; } set { balanceSpeedLargeInc = value; } }
        static public double BalanceSpeedSmallInc { get { return balanceSpeedSmallInc; } set { balanceSpeedSmallInc = value; } }

        static public double BalanceSpeedMax_kph { get { return (double)getProperty("BalanceSpeedMax_kph", 20.0); } set { setProperty("BalanceSpeedMax_kph", value); } }
        static public double BalanceSpeedMin_kph { get { return (double)getProperty("BalanceSpeedMin_kph", -20.0); } set { setProperty("BalanceSpeedMin_kph", value); } }
        static public double BalanceSpeedLargeInc_kph { get { return (double)getProperty("BalanceSpeedLargeInc_kph", 1.0); } set { setProperty("BalanceSpeedLargeInc_kph", value); } }
        static public double BalanceSpeedSmallInc_kph { get { return (double)getProperty("BalanceSpeedSmallInc_kph", 0.1); } set { setProperty("BalanceSpeedSmallInc_kph", value); } }

        /// <summary>
        /// The mph balance fallbacks span -10 to 10, against -20 to 20 for kph, with the same
        /// steps. The EDM_BluetoothAddress setter below silently ignores any value that is not
        /// exactly 12 characters long.
        /// </summary>
        static public double BalanceSpeedMax_mph { get { return (double)getProperty("BalanceSpeedMax_mph", 10.0); } set { setProperty("BalanceSpeedMax_mph", value); } }
        static public double BalanceSpeedMin_mph { get { return (double)getProperty("BalanceSpeedMin_mph", -10.0); } set { setProperty("BalanceSpeedMin_mph", value); } }
        static public double BalanceSpeedLargeInc_mph { get { return (double)getProperty("BalanceSpeedLargeInc_mph", 1.0); } set { setProperty("BalanceSpeedLargeInc_mph", value); } }
        static public double BalanceSpeedSmallInc_mph { get { return (double)getProperty("BalanceSpeedSmallInc_mph", 0.1); } set { setProperty("BalanceSpeedSmallInc_mph", value); } }
        //--BT ADDRESSES------------------
        static public String EDM_BluetoothAddress { get { return getProperty("EDMBluetoothAddress", "000000000000").ToString(); } set { if (value.Length == 12) setProperty("EDMBluetoothAddress", value); } }
        //--PDA TYPE------------------
        static public int Model_PDA { get { return (int)Model_PDA_ConvertFromString(getProperty("PDAModel", Model_PDA_Types.ARCHER_14803.ToString()).ToString()); } set { setProperty("PDAModel", ((Model_PDA_Types)value).ToString()); } }

        /// <summary>
        /// Compares exactly, case-sensitive, with each member's name; any other text gives unknown.
        /// For example, setting Model_PDA to 3 stores DAPTECH_2240, which reads back as 3. Setting
        /// it to 9 stores the text 9, which reads back as 0.
        /// </summary>
        static public Model_PDA_Types Model_PDA_ConvertFromString(String stringValue)
        {
            if (stringValue == Model_PDA_Types.IPAQ_112.ToString()) return Model_PDA_Types.IPAQ_112;
            if (stringValue == Model_PDA_Types.ARCHER_14803.ToString()) return Model_PDA_Types.ARCHER_14803;
            if (stringValue == Model_PDA_Types.DAPTECH_2240.ToString()) return Model_PDA_Types.DAPTECH_2240;
            if (stringValue == Model_PDA_Types.MOTOROLA65.ToString()) return Model_PDA_Types.MOTOROLA65;
            else return Model_PDA_Types.unknown;
        }

        /// <summary>
        /// Only engine and road are recognised. Any other stored text reads as unknown, whereas
        /// road is returned only when the key is missing altogether.
        /// </summary>
        static public SPEED_CONTROL_TYPE SpeedControl_ConvertFromString(String stringValue)
        {
            if (stringValue == SPEED_CONTROL_TYPE.engine.ToString()) return SPEED_CONTROL_TYPE.engine;
            if (stringValue == SPEED_CONTROL_TYPE.road.ToString()) return SPEED_CONTROL_TYPE.road;
            else  return SPEED_CONTROL_TYPE.unknown;
        }

        /// <summary>
        /// Unrecognised text falls through to STATE_PC rather than raising an error, so a corrupt
        /// FanMode value reads the same as the fallback mode.
        /// </summary>
        static public FAN_CONTROL_TYPE FanMode_ConvertFromString(String stringValue)
        {
            if (stringValue == FAN_CONTROL_TYPE.STATE_off.ToString()) return FAN_CONTROL_TYPE.STATE_off;
            if (stringValue == FAN_CONTROL_TYPE.STATE_auto.ToString()) return FAN_CONTROL_TYPE.STATE_auto;
            if (stringValue == FAN_CONTROL_TYPE.STATE_on.ToString()) return FAN_CONTROL_TYPE.STATE_on;
            else return FAN_CONTROL_TYPE.STATE_PC;
        }

        /// <summary>
        /// Matches the three member names exactly. Anything else, including null, which matches no
        /// case, leaves the initial BLUETOOTH.
        /// </summary>
        static public ComsMethodTypes ComsMethod_ConvertFromString(String stringValue)
        {
            ComsMethodTypes retVal = ComsMethodTypes.BLUETOOTH;

            switch (stringValue)
            {
                case "SERIAL":
                    retVal = ComsMethodTypes.SERIAL;
                    break;
                case "BLUETOOTH":
                    retVal = ComsMethodTypes.BLUETOOTH;
                    break;
                case "WIFI":
                    retVal = ComsMethodTypes.WIFI;
                    break;
            }

            return retVal;
        }

        static public ComsMethodTypes ComsMethod
        {
            // The setter stores the member name, so the cache and the file both hold text that
            // this parse reads back to the same member.
            get { return ComsMethod_ConvertFromString(getProperty("ComsMethod", "BLUETOOTH").ToString()); }
            set { setProperty("ComsMethod", value.ToString()); }
        }

        /// <summary>
        /// These fields serve only as the fallbacks for the getters below when a key is missing;
        /// nothing in this class assigns them.
        /// </summary>
        static private SPEED_CONTROL_TYPE speedControl = SPEED_CONTROL_TYPE.road;
        static private FAN_CONTROL_TYPE fanMode1 = FAN_CONTROL_TYPE.STATE_PC;
        static private FAN_CONTROL_TYPE fanMode2 = FAN_CONTROL_TYPE.STATE_PC;
        //--------------

        static public SPEED_CONTROL_TYPE SpeedControl
        {
            // The fallback passes through the same parse as stored text, so road comes back when
            // the key is absent.
            get { return SpeedControl_ConvertFromString(getProperty("SpeedControl", speedControl.ToString()).ToString()); }
            set { setProperty("SpeedControl", value.ToString()); }
        }

        static public FAN_CONTROL_TYPE FanMode1
        {
            // FanMode1 and FanMode2 are kept under separate keys and each falls back to STATE_PC
            // on its own.
            get { return FanMode_ConvertFromString(getProperty("FanMode1", fanMode1.ToString()).ToString()); }
            set { setProperty("FanMode1", value.ToString()); }
        }

        static public FAN_CONTROL_TYPE FanMode2
        {
            get { return FanMode_ConvertFromString(getProperty("FanMode2", fanMode2.ToString()).ToString()); }
            set { setProperty("FanMode2", value.ToString()); }
        }

        static public double GearRatio { get { return (double)getProperty("GearRatio", 1.0); } set { setProperty("GearRatio", value); } }

        //-------------

        public static ushort FeatureLevel_NONE = 0x0000;
        /// <summary>
        /// ChangeFeatureLevel compares the stored level with FeatureLevel_NONE to decide whether to
        /// reset speed control and the fans.
        /// </summary>
        public static ushort FeatureLevel_ALL  = 0xFFFF;

        /// <summary>
        /// Convert.ToUInt16 accepts the boxed int fallback, a stored ushort or numeric text, and
        /// throws OverflowException for any value outside 0 to 65535.
        /// </summary>
        static public ushort FeatureLevel { get { return System.Convert.ToUInt16(getProperty("FeatureLevel", 0x0000)); } set { setProperty("FeatureLevel", value); } }

        /// <summary>
        /// Stores the new level, resets the restricted settings when it is NONE, persists, then
        /// redraws the menu. The check reads the property back, and sees the value the setter has
        /// just cached.
        /// </summary>
        static public void ChangeFeatureLevel(ushort newFeatureValue)
        {
            FeatureLevel = newFeatureValue;
            if (FeatureLevel == FeatureLevel_NONE)
            {
                // At level NONE speed control returns to road and both fans return to STATE_PC;
                // any other level keeps the current values.
                SpeedControl = SPEED_CONTROL_TYPE.road;
                FanMode1 = FAN_CONTROL_TYPE.STATE_PC;
                FanMode2 = FAN_CONTROL_TYPE.STATE_PC;
            }
            // save may skip writing on low battery. In that case the new level and any resets
            // exist only in memory until a later save succeeds.
            save();

            // The redraw comes last so the menu is drawn from the updated settings.
            MENU_Base.forceRedraw();
        }

        // WIFI ---------------
        static public String ServerIp { get { return getProperty("ServerIpAddress", "").ToString(); } set { setProperty("ServerIpAddress", value); } }
        //--------------------

        public static void log(String message)
        {
            // File.AppendText creates the log when it is absent and otherwise appends. Each line
            // joins the current time, the release version and the message with ' > '. Nothing is
            // caught here, so a failed write reaches the caller.
            StreamWriter file = File.AppendText(LogFullPath);
            file.WriteLine(DateTime.Now.ToString() + " > " + "Version " + SYS_Version.ReleaseVersionString + " > " + message);
            file.Flush();
            file.Close();
        }

        /// <summary>
        /// Passing true deletes the counter file and returns true. Passing false reads the number
        /// after the last '&gt;' on the file's final line, adds one and appends the new count. Any
        /// exception, such as unparsable text, is swallowed: the result is true and no line is
        /// written.
        /// </summary>
        public static bool bootCheck(bool resetBootCheckLog)
        {
            bool retVal = true; // OK normal boot

            try
            {
                if (resetBootCheckLog)
                {
                    if (File.Exists(BootCheckFullPath))
                    {
                        File.Delete(BootCheckFullPath);
                    }
                }
                else
                {
                    int bootCountParam = 0;

                    if (File.Exists(BootCheckFullPath))
                    {
                        // An empty file never enters the read loop, so this value stays. With no
                        // '>' present, LastIndexOf gives -1, the whole of ' 0' is parsed, and the
                        // count is 0.
                        String bootCheckString = " 0";
                        StreamReader file = File.OpenText(BootCheckFullPath);
                        // A read error is ignored, and the last line read before it is used.
                        try
                        {
                            while (!file.EndOfStream) bootCheckString = file.ReadLine();
                        }
                        catch { }

                        file.Close();

                        // Something must follow the last '>'. A line that ends in '>' counts as 4,
                        // which the increment below turns into 5, a suspect boot.
                        if (bootCheckString.LastIndexOf(">") + 1 < bootCheckString.Length)
                        {
                            // Convert.ToInt32 accepts the leading space written after '>'.
                            // Non-numeric text throws, and the outer catch handles it.
                            bootCountParam = Convert.ToInt32(bootCheckString.Substring(bootCheckString.LastIndexOf(">") + 1));
                        }
                        else bootCountParam = 4; // bust string
                    }

                    // Worked through: a missing file gives 1. A last count of 4 gives 5 and
                    // returns false. A last count of 5 gives 6, which resets to 1 and returns
                    // true, so the count starts over after one suspect report.
                    bootCountParam++;

                    if (bootCountParam > 4)
                    {
                        retVal = false; // Suspect boot
                        if (bootCountParam > 5)
                        {
                            bootCountParam = 1;
                            retVal = true; // Enough of this nonsense boot OK!
                        }
                    }

                    // The new count is appended, not rewritten, so the file gains one line per
                    // boot and only its last line is read.
                    StreamWriter file2 = File.AppendText(BootCheckFullPath);
                    file2.WriteLine(DateTime.Now.ToString() + " > " + bootCountParam); // Gets the boot that has just started
                    file2.Flush();
                    file2.Close();
                }
            }
            catch { }

            return retVal;
        }

        /// <summary>
        /// Call this before any setting is read or written. A failure is only logged, and settings
        /// may then be null.
        /// </summary>
        public static void load()
        {
            if (!readConfigFile())
            {
                log("WARNING -> Could not load configuration file");
            }
        }

        /// <summary>
        /// Writes to disk when the battery is charging or when its strength is anything but very
        /// low. Otherwise the call does nothing and pending changes stay in memory.
        /// </summary>
        public static void save()
        {
            if ((SystemState.PowerBatteryState == BatteryState.Charging) || (SystemState.PowerBatteryStrength != BatteryLevel.VeryLow))
                settings.Save();
        }

        private static OpenNETCF.AppSettings.SettingsFile createSettingsFile()
        {
            SettingsFile retVal = null;
            // The file is Configuration\PdaSettings.xml under the program folder.
            String configFilename = applicationPathname + "\\" + "Configuration" + "\\" + "PdaSettings.xml";

            // With attempt starting at 2, the post-decrement test allows three constructions.
            // After failures the test sees 2 and then 1 and retries, then sees 0 and stops,
            // returning null.
            int attempt = 2;
            do
            {
                try
                {
                    retVal = new SettingsFile(configFilename);
                }
                catch
                {
                    // Any older CORRUPT backup is deleted first because File.Move cannot overwrite
                    // a file. After the rename, the next attempt no longer finds a file at the
                    // original path.
                    String configFilename2 = configFilename + "CORRUPT";
                    if (File.Exists(configFilename2)) File.Delete(configFilename2);
                    if (File.Exists(configFilename)) File.Move(configFilename, configFilename2); // backup the offending Setting File
                    retVal = null;  // force re-creation
                }
            }
            while ((attempt-- > 0) && (retVal == null));

            return retVal;
        }

        /// <summary>
        /// Fills an empty group with a value for every key the properties use, so that a new file
        /// holds entries to edit. Several of these differ from the getters' fallbacks and then take
        /// their place: SpeedMax_kph 200 against 205, SpeedMax_mph 124 against 125, and
        /// LoadResolution fine against coarse.
        /// </summary>
        private static void createDefaultConfig(SettingGroup group)
        {
            group.Settings.Add("ConfigVersion", "1.0g");
            group.Settings.Add("AllowSounds", true);
            group.Settings.Add("RollerDiameter", 0.218);
            group.Settings.Add("SpeedMax_kph", 200.0);
            group.Settings.Add("SpeedMin_kph", 5.0);
            group.Settings.Add("SpeedFineLargeInc_kph", 5.0);
            group.Settings.Add("SpeedFineSmallInc_kph", 0.5);
            group.Settings.Add("SpeedCoarseLargeInc_kph", 10.0);
            group.Settings.Add("SpeedCoarseSmallInc_kph", 1.0);
            group.Settings.Add("SpeedMax_mph", 124.0);
            group.Settings.Add("SpeedMin_mph", 3.0);
            group.Settings.Add("SpeedFineLargeInc_mph", 2.5);
            group.Settings.Add("SpeedFineSmallInc_mph", 0.2);
            group.Settings.Add("SpeedCoarseLargeInc_mph", 10.0);
            group.Settings.Add("SpeedCoarseSmallInc_mph", 1.0);
            group.Settings.Add("SpeedMax_rpm", 5000.0);
            group.Settings.Add("SpeedMin_rpm", 100.0);
            group.Settings.Add("SpeedFineLargeInc_rpm", 50.0);
            group.Settings.Add("SpeedFineSmallInc_rpm", 5.0);
            group.Settings.Add("SpeedCoarseLargeInc_rpm", 100.0);
            group.Settings.Add("SpeedCoarseSmallInc_rpm", 10.0);
            group.Settings.Add("RampRateMax", 200.0);
            group.Settings.Add("RampRateMin", 0.0);
            group.Settings.Add("RampRateLargeInc", 10.0);
            group.Settings.Add("RampRateSmallInc", 1.0);
            // LoadResolution and the other enum-valued keys are written as member names, which
            // matches how their getters parse text.
            group.Settings.Add("LoadResolution", RESOLUTION_TYPE.fine.ToString());
            group.Settings.Add("LoadMax", 200.0);
            group.Settings.Add("LoadMin", 0.0);
            group.Settings.Add("LoadFineLargeInc", 5.0);
            group.Settings.Add("LoadFineSmallInc", 0.1);
            group.Settings.Add("LoadCoarseLargeInc", 10.0);
            group.Settings.Add("LoadCoarseSmallInc", 1.0);
            group.Settings.Add("In4wdMode", false);
            group.Settings.Add("MasterIsController", true);
            group.Settings.Add("IsA4wdBed", false);
            group.Settings.Add("BedLength_Max_m", 3.5);
            group.Settings.Add("BedLength_Min_m", 2.25);
            group.Settings.Add("BalanceLoadMax", 9999.0);
            group.Settings.Add("BalanceLoadMin", -9999.0);
            group.Settings.Add("BalanceLoadLargeInc", 100.0);
            group.Settings.Add("BalanceLoadSmallInc", 10.0);
            group.Settings.Add("BalanceSpeedMax_kph", 20.0);
            group.Settings.Add("BalanceSpeedMin_kph", -20.0);
            group.Settings.Add("BalanceSpeedLargeInc_kph", 1.0);
            group.Settings.Add("BalanceSpeedSmallInc_kph", 0.1);
            group.Settings.Add("BalanceSpeedMax_mph", 10.0);
            group.Settings.Add("BalanceSpeedMin_mph", -10.0);
            group.Settings.Add("BalanceSpeedLargeInc_mph", 1.0);
            group.Settings.Add("BalanceSpeedSmallInc_mph", 0.1);
            group.Settings.Add("EDMBluetoothAddress", "0012F3026E45");
            group.Settings.Add("PDAModel", Model_PDA_Types.DAPTECH_2240.ToString());
            group.Settings.Add("DemoMode", false);
            group.Settings.Add("SpeedControl", SPEED_CONTROL_TYPE.road.ToString());
            group.Settings.Add("GearRatio", 1.0);
            group.Settings.Add("ServerIpAddress", "");
            group.Settings.Add("ComsMethod", ComsMethodTypes.BLUETOOTH.ToString());
            // The SpeedUnits key is written here, but the SpeedUnits property keeps its unit in a
            // field and never reads this key.
            group.Settings.Add("SpeedUnits", UNITS_TYPE.rpm.ToString());
            group.Settings.Add("SpeedResolution", RESOLUTION_TYPE.coarse.ToString());
            // FeatureLevel is stored as an int, and its getter converts it to ushort.
            group.Settings.Add("FeatureLevel", 0);
            group.Settings.Add("FanMode1", FAN_CONTROL_TYPE.STATE_PC.ToString());
            group.Settings.Add("FanMode2", FAN_CONTROL_TYPE.STATE_PC.ToString());
        }

        /// <summary>
        /// Copies each value that ConfigFileConverter loads into the group, under the same keys
        /// createDefaultConfig uses. If config.load returns false nothing is added, the group is
        /// saved empty, and every getter then uses its fallback.
        /// </summary>
        private static void convertConfiguration(SettingGroup group)
        {
            ConfigFileConverter config = new ConfigFileConverter();

            if (config.load())
            {
                group.Settings.Add("ConfigVersion", config.ConfigVersion);
                group.Settings.Add("AllowSounds", config.AllowSounds);
                group.Settings.Add("RollerDiameter", config.RollerDiameter);
                group.Settings.Add("SpeedMax_kph", config.SpeedMax_kph);
                group.Settings.Add("SpeedMin_kph", config.SpeedMin_kph);
                group.Settings.Add("SpeedFineLargeInc_kph", config.SpeedFineLargeInc_kph);
                group.Settings.Add("SpeedFineSmallInc_kph", config.SpeedFineSmallInc_kph);
                group.Settings.Add("SpeedCoarseLargeInc_kph", config.SpeedCoarseLargeInc_kph);
                group.Settings.Add("SpeedCoarseSmallInc_kph", config.SpeedCoarseSmallInc_kph);
                group.Settings.Add("SpeedMax_mph", config.SpeedMax_mph);
                group.Settings.Add("SpeedMin_mph", config.SpeedMin_mph);
                group.Settings.Add("SpeedFineLargeInc_mph", config.SpeedFineLargeInc_mph);
                group.Settings.Add("SpeedFineSmallInc_mph", config.SpeedFineSmallInc_mph);
                group.Settings.Add("SpeedCoarseLargeInc_mph", config.SpeedCoarseLargeInc_mph);
                group.Settings.Add("SpeedCoarseSmallInc_mph", config.SpeedCoarseSmallInc_mph);
                group.Settings.Add("SpeedMax_rpm", config.SpeedMax_rpm);
                group.Settings.Add("SpeedMin_rpm", config.SpeedMin_rpm);
                group.Settings.Add("SpeedFineLargeInc_rpm", config.SpeedFineLargeInc_rpm);
                group.Settings.Add("SpeedFineSmallInc_rpm", config.SpeedFineSmallInc_rpm);
                group.Settings.Add("SpeedCoarseLargeInc_rpm", config.SpeedCoarseLargeInc_rpm);
                group.Settings.Add("SpeedCoarseSmallInc_rpm", config.SpeedCoarseSmallInc_rpm);
                group.Settings.Add("RampRateMax", config.RampRateMax);
                group.Settings.Add("RampRateMin", config.RampRateMin);
                group.Settings.Add("RampRateLargeInc", config.RampRateLargeInc);
                group.Settings.Add("RampRateSmallInc", config.RampRateSmallInc);
                // LoadResolution is parsed into the enum before it is stored. SpeedResolution and
                // the other enum-valued entries are copied in whatever form ConfigFileConverter
                // gives them.
                group.Settings.Add("LoadResolution", RESOLUTION.ConvertFromString(config.LoadResolution));
                group.Settings.Add("LoadMax", config.LoadMax);
                group.Settings.Add("LoadMin", config.LoadMin);
                group.Settings.Add("LoadFineLargeInc", config.LoadFineLargeInc);
                group.Settings.Add("LoadFineSmallInc", config.LoadFineSmallInc);
                group.Settings.Add("LoadCoarseLargeInc", config.LoadCoarseLargeInc);
                group.Settings.Add("LoadCoarseSmallInc", config.LoadCoarseSmallInc);
                group.Settings.Add("In4wdMode", config.In4wdMode);
                group.Settings.Add("MasterIsController", config.MasterIsController);
                group.Settings.Add("IsA4wdBed", config.IsA4wdBed);
                group.Settings.Add("BedLength_Max_m", config.BedLength_Max);
                group.Settings.Add("BedLength_Min_m", config.BedLength_Min);
                group.Settings.Add("BalanceLoadMax", config.BalanceLoadMax);
                group.Settings.Add("BalanceLoadMin", config.BalanceLoadMin);
                group.Settings.Add("BalanceLoadLargeInc", config.BalanceLoadLargeInc);
                group.Settings.Add("BalanceLoadSmallInc", config.BalanceLoadSmallInc);
                group.Settings.Add("BalanceSpeedMax_kph", config.BalanceSpeedMax_kph);
                group.Settings.Add("BalanceSpeedMin_kph", config.BalanceSpeedMin_kph);
                group.Settings.Add("BalanceSpeedLargeInc_kph", config.BalanceSpeedLargeInc_kph);
                group.Settings.Add("BalanceSpeedSmallInc_kph", config.BalanceSpeedSmallInc_kph);
                group.Settings.Add("BalanceSpeedMax_mph", config.BalanceSpeedMax_mph);
                group.Settings.Add("BalanceSpeedMin_mph", config.BalanceSpeedMin_mph);
                group.Settings.Add("BalanceSpeedLargeInc_mph", config.BalanceSpeedLargeInc_mph);
                group.Settings.Add("BalanceSpeedSmallInc_mph", config.BalanceSpeedSmallInc_mph);
                group.Settings.Add("EDMBluetoothAddress", config.EDM_BluetoothAddress);
                group.Settings.Add("PDAModel", config.Model_PDA);
                group.Settings.Add("DemoMode", config.DEMO_MODE);
                group.Settings.Add("SpeedControl", config.SpeedControl);
                group.Settings.Add("GearRatio", config.GearRatio);
                // The server address always starts empty after conversion.
                group.Settings.Add("ServerIpAddress", "");
                group.Settings.Add("ComsMethod", config.ComsMethod);
                group.Settings.Add("SpeedUnits", config.SpeedUnits);
                group.Settings.Add("SpeedResolution", config.SpeedResolution);
                group.Settings.Add("FeatureLevel", config.FeatureLevel);
                group.Settings.Add("FanMode1", config.FanMode1);
                group.Settings.Add("FanMode2", config.FanMode2);
            }
        }

        /// <summary>
        /// Builds settings and, only when the group is missing, fills it once and saves at once
        /// through settings.Save, bypassing the battery check in save. An existing group is used as
        /// it is, so keys absent from an existing file are not added, and their getters use
        /// fallbacks.
        /// </summary>
        public static bool readConfigFile()
        {
            bool retVal = false;
            
            settings = createSettingsFile();

            if (settings != null)
            {
                if (!settings.Groups.Contains(CONFIG_SYSTEM_GROUP))
                {
                    settings.Groups.Add(CONFIG_SYSTEM_GROUP);
                    SettingGroup group = settings.Groups[CONFIG_SYSTEM_GROUP];

                    // markConverted runs after convertConfiguration whether or not the converter's
                    // load succeeded.
                    if (ConfigFileConverter.oldConfigExists())
                    {
                        convertConfiguration(group);
                        ConfigFileConverter.markConverted();
                        log("INFO -> Configuration file converted");
                    }
                    else
                    {
                        // We didnt find an existing config file to convert, so create one using defaults just to ensure the user has something there to modify                        
                        createDefaultConfig(group);
                    }
                    settings.Save();   
                }
                retVal = true; // Should always work
            }
 
            return retVal;
        }
    }
}
