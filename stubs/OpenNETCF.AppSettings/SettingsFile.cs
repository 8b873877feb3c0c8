// Stand-in for OpenNETCF.AppSettings (OpenNETCF Smart Device Framework), which no package registry serves.
// Only the members the Command Module calls: an XML settings file of named groups of named values that
// keeps each value's CLR type across Save and reload.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace OpenNETCF.AppSettings
{
    public class Setting
    {
        public Setting(string name, object value) { Name = name; Value = value; }
        public string Name { get; private set; }
        public object Value { get; set; }
    }

    public class SettingCollection
    {
        private readonly Dictionary<string, Setting> settings = new Dictionary<string, Setting>();
        internal readonly List<Setting> Ordered = new List<Setting>();

        // A missing name gives a new setting with a null Value, kept so that a value set on it is saved.
        public Setting this[string name]
        {
            get
            {
                Setting setting;
                if (!settings.TryGetValue(name, out setting)) setting = Add(name, null);
                return setting;
            }
        }

        public bool Contains(string name) { return settings.ContainsKey(name); }

        public Setting Add(string name, object value)
        {
            Setting setting;
            if (settings.TryGetValue(name, out setting))
            {
                setting.Value = value;
                return setting;
            }
            setting = new Setting(name, value);
            settings.Add(name, setting);
            Ordered.Add(setting);
            return setting;
        }
    }

    public class SettingGroup
    {
        public SettingGroup(string name) { Name = name; Settings = new SettingCollection(); }
        public string Name { get; private set; }
        public SettingCollection Settings { get; private set; }
    }

    public class SettingGroupCollection
    {
        private readonly Dictionary<string, SettingGroup> groups = new Dictionary<string, SettingGroup>();
        internal readonly List<SettingGroup> Ordered = new List<SettingGroup>();

        public SettingGroup this[string name] { get { SettingGroup group; groups.TryGetValue(name, out group); return group; } }

        public bool Contains(string name) { return groups.ContainsKey(name); }

        public SettingGroup Add(string name)
        {
            SettingGroup group;
            if (!groups.TryGetValue(name, out group))
            {
                group = new SettingGroup(name);
                groups.Add(name, group);
                Ordered.Add(group);
            }
            return group;
        }
    }

    public class SettingsFile
    {
        private readonly string fileName;

        // Reads the file when it exists; a file that is not a settings file throws (XmlException, FormatException).
        public SettingsFile(string fileName)
        {
            this.fileName = fileName;
            Groups = new SettingGroupCollection();
            if (!File.Exists(fileName)) return;

            XmlDocument document = new XmlDocument();
            document.Load(fileName);
            if (document.DocumentElement.Name != "settings") throw new XmlException("Not a settings file: " + fileName);
            foreach (XmlElement groupElement in document.DocumentElement.SelectNodes("group"))
            {
                SettingGroup group = Groups.Add(groupElement.GetAttribute("name"));
                foreach (XmlElement settingElement in groupElement.SelectNodes("setting"))
                {
                    group.Settings.Add(settingElement.GetAttribute("name"), FromText(settingElement.GetAttribute("type"), settingElement.InnerText));
                }
            }
        }

        public SettingGroupCollection Groups { get; private set; }

        // A missing group or name gives a setting whose Value is null.
        public Setting GetSetting(string groupName, string name)
        {
            SettingGroup group = Groups[groupName];
            if (group == null || !group.Settings.Contains(name)) return new Setting(name, null);
            return group.Settings[name];
        }

        public void Save()
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("settings");
            document.AppendChild(root);
            foreach (SettingGroup group in Groups.Ordered)
            {
                XmlElement groupElement = document.CreateElement("group");
                groupElement.SetAttribute("name", group.Name);
                root.AppendChild(groupElement);
                foreach (Setting setting in group.Settings.Ordered)
                {
                    XmlElement settingElement = document.CreateElement("setting");
                    settingElement.SetAttribute("name", setting.Name);
                    if (setting.Value != null)
                    {
                        Type type = setting.Value.GetType();
                        settingElement.SetAttribute("type", type.FullName + ", " + type.Assembly.GetName().Name);
                        settingElement.InnerText = Convert.ToString(setting.Value is double ? ((double)setting.Value).ToString("R", CultureInfo.InvariantCulture) : setting.Value, CultureInfo.InvariantCulture);
                    }
                    groupElement.AppendChild(settingElement);
                }
            }
            document.Save(fileName);
        }

        private static object FromText(string typeName, string text)
        {
            if (typeName == "") return null;
            Type type = Type.GetType(typeName, true);
            if (type.IsEnum) return Enum.Parse(type, text);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
