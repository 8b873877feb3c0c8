// Stand-in for Microsoft.WindowsMobile.Status (Windows Mobile 6 SDK), which no package registry serves.
// Only the members the Command Module calls, read from this machine's battery (Linux power_supply);
// a machine with no battery answers as a mains-powered device with a full battery.
using System;
using System.IO;

namespace Microsoft.WindowsMobile.Status
{
    /// <summary>
    /// Only Normal and Charging exist here, unlike Windows Mobile, whose BatteryState also has
    /// NotPresent, Low and Critical.
    /// </summary>
    public enum BatteryState { Normal, Charging }

    public enum BatteryLevel { VeryLow, Low, Medium, High, VeryHigh }

    public static class SystemState
    {
        private const string PowerSupplyFolder = "/sys/class/power_supply";

        public static BatteryState PowerBatteryState
        {
            get
            {
                string battery = FindBattery();
                return (battery != null && Read(battery, "status") == "Charging") ? BatteryState.Charging : BatteryState.Normal;
            }
        }

        public static BatteryLevel PowerBatteryStrength
        {
            get
            {
                string battery = FindBattery();
                int capacity;
                if (battery == null || !int.TryParse(Read(battery, "capacity"), out capacity)) return BatteryLevel.VeryHigh;
                if (capacity < 20) return BatteryLevel.VeryLow;
                if (capacity < 40) return BatteryLevel.Low;
                if (capacity < 60) return BatteryLevel.Medium;
                if (capacity < 80) return BatteryLevel.High;
                return BatteryLevel.VeryHigh;
            }
        }

        private static string FindBattery()
        {
            try
            {
                foreach (string supply in Directory.GetDirectories(PowerSupplyFolder))
                {
                    if (Read(supply, "type") == "Battery") return supply;
                }
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
            return null;
        }

        private static string Read(string supply, string name)
        {
            string path = Path.Combine(supply, name);
            return File.Exists(path) ? File.ReadAllText(path).Trim() : "";
        }
    }
}
