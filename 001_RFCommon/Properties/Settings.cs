/*
 * Exposes three user-scoped values through ApplicationSettingsBase's string indexer, and each
 * property reads and writes the entry whose key is its own name. The defaults are an empty device,
 * "144p" and false, so renaming a property means renaming its key string too.
 */
using System.Configuration;

namespace RFCommon.Properties
{
    /// <summary>
    /// The camera choices kept between runs, in the user's config file (see Settings.settings).
    /// </summary>
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the one instance so that reads and writes from several threads are
        /// serialized, and every caller shares it through Default.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SelectedDevice
        {
            get { return (string)this["SelectedDevice"]; }
            set { this["SelectedDevice"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("144p")]
        public string SelectedQuality
        {
            get { return (string)this["SelectedQuality"]; }
            set { this["SelectedQuality"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsInMirrorMode
        {
            get { return (bool)this["IsInMirrorMode"]; }
            set { this["IsInMirrorMode"] = value; }
        }
    }
}
