using System.Configuration;

namespace ShutItDown.Properties
{
    // The program's settings, as Visual Studio's settings designer would make them:
    // application settings are read from ShutItDown.exe.config beside the program.
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("http://www.shutitdown.example/version.txt")]
        public string UpdateUrl
        {
            get { return (string)this["UpdateUrl"]; }
        }
    }
}
