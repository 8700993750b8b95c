using System.Configuration;

namespace AddInUI.Properties
{
    /// <summary>The add-in's user settings (user.config), as the settings designer would make them.</summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>True when the training texts changed since the last training run.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsModifyed
        {
            get { return (bool)this["IsModifyed"]; }
            set { this["IsModifyed"] = value; }
        }
    }
}
