/*
 * Exposes each user-scoped value as a typed property over the base class's store, which is keyed
 * by name. Default hands out one shared instance, so every caller reads and writes the same
 * values. A property returns its attribute default until a value is written, and values last
 * beyond the process only once they are saved.
 */
using System.Configuration;
using Telerik.CommonInstaller.Application.Privacy;

namespace Telerik.CommonInstaller.Application.Properties
{
    /// <summary>
    /// The user's settings: working folders, version choices, proxy, known LocalDB instances, the privacy
    /// consent of each account and the NuGet feed choice. UpgradeSettings stays true until the settings of an
    /// earlier version have been taken over.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that calls from several threads are serialized on it,
        /// and every caller gets this same object.
        /// </summary>
        private static readonly Settings DefaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return DefaultInstance; }
        }

        /// <summary>
        /// With an empty default, an unset folder reads as an empty string, not null.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DownloadLocation
        {
            // Each indexer key must equal its property's name, or the base class throws because it
            // cannot find the setting.
            get { return (string)this["DownloadLocation"]; }
            set { this["DownloadLocation"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string InstallLocation
        {
            get { return (string)this["InstallLocation"]; }
            set { this["InstallLocation"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool KeepPreviousParallelVersions
        {
            get { return (bool)this["KeepPreviousParallelVersions"]; }
            set { this["KeepPreviousParallelVersions"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool OfferBetaVersions
        {
            get { return (bool)this["OfferBetaVersions"]; }
            set { this["OfferBetaVersions"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool UseIESettings
        {
            get { return (bool)this["UseIESettings"]; }
            set { this["UseIESettings"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Proxy
        {
            get { return (string)this["Proxy"]; }
            set { this["Proxy"] = value; }
        }

        [UserScopedSetting]
        public int? Port
        {
            get { return (int?)this["Port"]; }
            set { this["Port"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ProxyRequiresAuthentication
        {
            get { return (bool)this["ProxyRequiresAuthentication"]; }
            set { this["ProxyRequiresAuthentication"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Username
        {
            get { return (string)this["Username"]; }
            set { this["Username"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Password
        {
            get { return (string)this["Password"]; }
            set { this["Password"] = value; }
        }

        [UserScopedSetting]
        public string[] LocalDBValues
        {
            get { return (string[])this["LocalDBValues"]; }
            set { this["LocalDBValues"] = value; }
        }

        /// <summary>
        /// The value is stored as XML, and its default is an empty element, so before anything is
        /// saved the getter gives a dictionary with no entries.
        /// </summary>
        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.Xml)]
        [DefaultSettingValue("<AccountsPrivacyAgreementConsentDictionary />")]
        public AccountsPrivacyAgreementConsentDictionary AccountsPrivacyAgreementConsent
        {
            get { return (AccountsPrivacyAgreementConsentDictionary)this["AccountsPrivacyAgreementConsent"]; }
            set { this["AccountsPrivacyAgreementConsent"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ShouldSetupNuGetFeed
        {
            get { return (bool)this["ShouldSetupNuGetFeed"]; }
            set { this["ShouldSetupNuGetFeed"] = value; }
        }

        /// <summary>
        /// A new settings file starts from the true default, so the value stays true until code
        /// sets it to false and saves.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool UpgradeSettings
        {
            get { return (bool)this["UpgradeSettings"]; }
            set { this["UpgradeSettings"] = value; }
        }
    }
}
