using System.Configuration;

namespace ShutItDown.Properties
{
    // The program's settings, as Visual Studio's settings designer would make them:
    // application settings are read from ShutItDown.exe.config beside the program,
    // user settings are kept for each user and saved when the main window closes.
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// One shared instance; Synchronized wraps it for access from several threads.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Application-scoped settings have no setter; they change only through the config file.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("http://www.shutitdown.example/version.txt")]
        public string UpdateUrl
        {
            get { return (string)this["UpdateUrl"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("http://www.shutitdown.example/keycheck.php?key=")]
        public string KeyCheckUrl
        {
            get { return (string)this["KeyCheckUrl"]; }
        }

        /// <summary>
        /// All user settings default to False, so on first run the tray, the warning and the update
        /// check are all off.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool MinimizeToTray
        {
            get { return (bool)this["MinimizeToTray"]; }
            // Setters change only the values in memory; Save writes them.
            set { this["MinimizeToTray"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ShowWarning
        {
            get { return (bool)this["ShowWarning"]; }
            set { this["ShowWarning"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool AutoUpdate
        {
            get { return (bool)this["AutoUpdate"]; }
            set { this["AutoUpdate"] = value; }
        }
    }
}
