/*
 * Moves user preferences between the application's Settings.Default store and the UserSettings and
 * ProxySettings objects, and applies some of them at run time. Each save writes the fields,
 * persists the store and raises SettingsSaved. The two settings readers call Reload first, so
 * values come from storage rather than from in-memory edits. The proxy password is stored
 * encrypted with a StringEncryptor and a fixed entropy value, and it is decrypted on read.
 * EnsureSettingsInitialized upgrades the settings when they are flagged for it, resets the working
 * folders, and applies the proxy to outgoing web requests. Privacy consent flags are kept per
 * email in a dictionary searched case-insensitively.
 */
namespace Telerik.CommonInstaller.Application.UserSettings
{
    using System;
    using System.Linq;
    using System.Text;
    using Telerik.CommonInstaller.Application.Encryption;
    using Telerik.CommonInstaller.Application.Helpers;
    using Telerik.CommonInstaller.Application.Properties;
    using Telerik.CommonInstaller.SystemWrappers.Helpers;

    public class SettingsRepository : ISettingsRepository
    {
        private readonly DirectoryLocator directoryLocator;
        /// <summary>
        /// Extra input to the encryption. The same bytes must be used for Encrypt and Decrypt, or
        /// stored passwords cannot be read back.
        /// </summary>
        private readonly byte[] entropy = Encoding.Unicode.GetBytes("ENTROPY_PLACEHOLDER");
        private readonly StringEncryptor stringEncryptor = new StringEncryptor(Encoding.Unicode);

        public SettingsRepository()
            : this(new DirectoryLocator())
        {
        }

        /// <summary>
        /// Injectable locator for the default download and install directories.
        /// </summary>
        public SettingsRepository(DirectoryLocator directoryLocator)
        {
            this.directoryLocator = directoryLocator;
        }

        public event EventHandler<EventArgs> SettingsSaved;

        /// <summary>
        /// ProxySettings must be non-null. ShouldSetupNuGetFeed is not written here; it has its own
        /// save method. A null password is stored as the encryption of an empty string. Settings
        /// are persisted once, before the InstallationHelper values and the event.
        /// </summary>
        public void Save(UserSettings userSettings)
        {
            Settings.Default.DownloadLocation = userSettings.DownloadLocation;
            Settings.Default.InstallLocation = userSettings.InstallLocation;
            Settings.Default.KeepPreviousParallelVersions = userSettings.KeepPreviousParallelVersions;
            Settings.Default.OfferBetaVersions = userSettings.OfferBetaVersions;

            Settings.Default.UseIESettings = userSettings.ProxySettings.UseInternetExplorerSettings;
            Settings.Default.Proxy = userSettings.ProxySettings.Proxy;
            Settings.Default.Port = userSettings.ProxySettings.Port;
            Settings.Default.ProxyRequiresAuthentication = userSettings.ProxySettings.ProxyRequiresAuthentication;
            Settings.Default.Username = userSettings.ProxySettings.Username;
            Settings.Default.Password = stringEncryptor.Encrypt(userSettings.ProxySettings.Password ?? string.Empty, entropy);

            Settings.Default.LocalDBValues = userSettings.LocalDBValues;

            Settings.Default.Save();

            // Set the new values to the helper so the developer will not have to restart the tool
            // after updating the UserSettings.
            InstallationHelper.Instance.DefaultInstallDir = Settings.Default.InstallLocation;
            InstallationHelper.Instance.DownloadDir = Settings.Default.DownloadLocation;
            InstallationHelper.Instance.KeepPreviousParallelVersions = Settings.Default.KeepPreviousParallelVersions;
            InstallationHelper.Instance.OfferBetaVersions = Settings.Default.OfferBetaVersions;
            this.OnSettingsSaved();
        }

        /// <summary>
        /// Proxy-only save. It touches neither the folders nor InstallationHelper, and does not
        /// re-apply the proxy to web requests; SetProxySettingsIfRequired does that during
        /// EnsureSettingsInitialized.
        /// </summary>
        public void Save(ProxySettings proxySettings)
        {
            Settings.Default.UseIESettings = proxySettings.UseInternetExplorerSettings;
            Settings.Default.Proxy = proxySettings.Proxy;
            Settings.Default.Port = proxySettings.Port;
            Settings.Default.ProxyRequiresAuthentication = proxySettings.ProxyRequiresAuthentication;
            Settings.Default.Username = proxySettings.Username;
            Settings.Default.Password = stringEncryptor.Encrypt(proxySettings.Password ?? string.Empty, entropy);

            Settings.Default.Save();
            this.OnSettingsSaved();
        }

        /// <summary>
        /// Reload discards any unsaved in-memory changes to Settings.Default before reading. The
        /// password is decrypted only when a stored value exists; otherwise it stays null.
        /// ShouldSetupNuGetFeed is left at its default.
        /// </summary>
        public UserSettings GetCurrentSettings()
        {
            Settings.Default.Reload();
            var userSettings = new UserSettings();

            userSettings.DownloadLocation = Settings.Default.DownloadLocation;
            userSettings.InstallLocation = Settings.Default.InstallLocation;
            userSettings.KeepPreviousParallelVersions = Settings.Default.KeepPreviousParallelVersions;
            userSettings.OfferBetaVersions = Settings.Default.OfferBetaVersions;

            userSettings.ProxySettings.UseInternetExplorerSettings = Settings.Default.UseIESettings;
            userSettings.ProxySettings.Proxy = Settings.Default.Proxy;
            userSettings.ProxySettings.Port = Settings.Default.Port;
            userSettings.ProxySettings.ProxyRequiresAuthentication = Settings.Default.ProxyRequiresAuthentication;
            userSettings.ProxySettings.Username = Settings.Default.Username;

            userSettings.LocalDBValues = Settings.Default.LocalDBValues;

            if (!string.IsNullOrEmpty(Settings.Default.Password))
            {
                userSettings.ProxySettings.Password = stringEncryptor.Decrypt(Settings.Default.Password, entropy);
            }

            return userSettings;
        }

        /// <summary>
        /// Same proxy mapping as GetCurrentSettings, also reloading first.
        /// </summary>
        public ProxySettings GetProxySettings()
        {
            Settings.Default.Reload();
            var proxySettings = new ProxySettings();

            proxySettings.UseInternetExplorerSettings = Settings.Default.UseIESettings;
            proxySettings.Proxy = Settings.Default.Proxy;
            proxySettings.Port = Settings.Default.Port;
            proxySettings.ProxyRequiresAuthentication = Settings.Default.ProxyRequiresAuthentication;
            proxySettings.Username = Settings.Default.Username;
            if (!string.IsNullOrEmpty(Settings.Default.Password))
            {
                proxySettings.Password = stringEncryptor.Decrypt(Settings.Default.Password, entropy);
            }

            return proxySettings;
        }

        /// <summary>
        /// Order matters: upgrading comes first, so that migrated values are in place before the
        /// folders are checked and the proxy is applied from them.
        /// </summary>
        public void EnsureSettingsInitialized()
        {
            this.UpgradeSettingsIfRequired();
            this.UpdateWorkingFoldersIfRequired();
            this.SetProxySettingsIfRequired();
        }

        /// <summary>
        /// Matches keys ignoring case with the invariant culture.
        /// SetPrivacyAgreementConsentProvidedSetting stores the keys lower-cased.
        /// </summary>
        public bool CheckPrivacyAgreementConsentSettingSaved(string email)
        {
            return Settings.Default.AccountsPrivacyAgreementConsent.Any(pair => pair.Key.Equals(email, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when no entry matches, so a caller unsure whether an
        /// entry exists can test with CheckPrivacyAgreementConsentSettingSaved first. A match
        /// returns its stored flag.
        /// </summary>
        public bool GetPrivacyAgreementConsentSetting(string email)
        {
            bool consentProvided = false;
            if (Settings.Default.AccountsPrivacyAgreementConsent.Keys.Any(key => key.Equals(email, StringComparison.InvariantCultureIgnoreCase)))
            {
                consentProvided = Settings
                                    .Default
                                    .AccountsPrivacyAgreementConsent
                                    .FirstOrDefault(pair => pair.Key.Equals(email, StringComparison.InvariantCultureIgnoreCase))
                                    .Value;
            }
            else
            {
                throw new ArgumentOutOfRangeException($"No privacy settings saved for user {email} ");
            }

            return consentProvided;
        }

        /// <summary>
        /// Persists immediately and raises SettingsSaved.
        /// </summary>
        public void SavePrivacyAgreementConsentSetting(string email, bool consentProvided)
        {
            this.SetPrivacyAgreementConsentProvidedSetting(email, consentProvided);

            Settings.Default.Save();
            this.OnSettingsSaved();
        }

        public bool GetShouldSetupNuGetFeedSetting()
        {
            return Settings.Default.ShouldSetupNuGetFeed;
        }

        public void SaveShouldSetupNuGetFeedSetting(bool shouldSetupFeed)
        {
            Settings.Default.ShouldSetupNuGetFeed = shouldSetupFeed;
            Settings.Default.Save();
            this.OnSettingsSaved();
        }

        public string[] GetLocalDBInstances()
        {
            return Settings.Default.LocalDBValues;
        }

        /// <summary>
        /// Replaces the whole stored array, persists it and raises SettingsSaved.
        /// </summary>
        public void SetLocalDBInstances(string[] localDBInstances)
        {
            Settings.Default.LocalDBValues = localDBInstances;

            Settings.Default.Save();
            OnSettingsSaved();
        }

        /// <summary>
        /// Copies the stored array, or starts empty when none is stored, then appends. Duplicates
        /// are not checked: for example, stored [A] plus A saves [A, A], and stored [A] plus B
        /// saves [A, B].
        /// </summary>
        public void AddLocalDBInstance(string instance)
        {
            var localDBInstances = Settings.Default.LocalDBValues;
            var instancesList = localDBInstances == null ? new System.Collections.Generic.List<string>() : new System.Collections.Generic.List<string>(localDBInstances);

            instancesList.Add(instance);
            SetLocalDBInstances(instancesList.ToArray());
        }

        /// <summary>
        /// Subscribers receive null event args, not EventArgs.Empty.
        /// </summary>
        protected void OnSettingsSaved()
        {
            if (this.SettingsSaved != null)
            {
                this.SettingsSaved(this, null);
            }
        }

        /// <summary>
        /// Always true here, so UpdateWorkingFoldersIfRequired resets both folders to the locator
        /// defaults on every call. A derived class can override this to keep the current folders.
        /// </summary>
        protected virtual bool ShouldUpdateWorkingDirectories(string downloadLocation, string installLocation)
        {
            return true;
        }

        private void UpgradeSettingsIfRequired()
        {
            // Cleared and saved right after Upgrade, so later calls skip the upgrade.
            if (!Settings.Default.UpgradeSettings)
            {
                return;
            }

            Settings.Default.Upgrade();
            Settings.Default.UpgradeSettings = false;
            Settings.Default.Save();
        }

        private void UpdateWorkingFoldersIfRequired()
        {
            if (!this.ShouldUpdateWorkingDirectories(Settings.Default.DownloadLocation, Settings.Default.InstallLocation))
            {
                return;
            }

            Settings.Default.DownloadLocation = this.directoryLocator.GetDownloadDirectory();
            Settings.Default.InstallLocation = this.directoryLocator.GetDefaultInstallDir();
            Settings.Default.Save();
        }

        private void SetProxySettingsIfRequired()
        {
            // Three cases: the system proxy, an explicit host with a port, or no proxy. The
            // explicit proxy is applied only when a port is stored; a host without a port falls
            // through to the direct-connection branch.
            if (Settings.Default.UseIESettings)
            {
                ProxyHelper.SetSystemWebProxy();
            }
            else if (Settings.Default.Port.HasValue)
            {
                ProxyHelper.SetDefaultWebProxy(
                    Settings.Default.Proxy,
                    Settings.Default.Port.Value,
                    Settings.Default.ProxyRequiresAuthentication,
                    Settings.Default.Username,
                    stringEncryptor.Decrypt(Settings.Default.Password, entropy));
            }
            else
            {
                // No proxy port given: a direct connection, as the options dialog set it when saving.
                System.Net.WebRequest.DefaultWebProxy = null;
            }
        }

        /// <summary>
        /// Stores the key lower-cased with ToLower under the current culture. With an existing key
        /// "abc", input "ABC" overwrites that entry instead of adding a second one.
        /// </summary>
        private void SetPrivacyAgreementConsentProvidedSetting(string email, bool consentProvided)
        {
            if (this.CheckPrivacyAgreementConsentSettingSaved(email))
            {
                Settings.Default.AccountsPrivacyAgreementConsent[email.ToLower()] = consentProvided;
            }
            else
            {
                Settings.Default.AccountsPrivacyAgreementConsent.Add(email.ToLower(), consentProvided);
            }
        }
    }
}
