using System.Configuration;

namespace GarlaNix.Properties
{
    /// <summary>
    /// GarlaNix's user settings, kept in the user's config file.
    /// </summary>
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool localDBinstalled
        {
            get { return (bool)this["localDBinstalled"]; }
            set { this["localDBinstalled"] = value; }
        }
    }
}
