/*
 * Persists user and proxy settings, privacy consent per email, the NuGet feed setup flag and
 * LocalDB instance names, and exposes a SettingsSaved event.
 */
using System;

namespace Telerik.CommonInstaller.Application.UserSettings;

public interface ISettingsRepository
{
    event EventHandler<EventArgs> SettingsSaved;

    void Save(UserSettings userSettings);
    void Save(ProxySettings proxySettings);

    UserSettings GetCurrentSettings();
    ProxySettings GetProxySettings();

    void EnsureSettingsInitialized();

    /// <summary>
    /// Lets callers tell an unsaved consent apart from a saved false before calling
    /// GetPrivacyAgreementConsentSetting, which returns only a bool.
    /// </summary>
    bool CheckPrivacyAgreementConsentSettingSaved(string email);

    bool GetPrivacyAgreementConsentSetting(string email);
    void SavePrivacyAgreementConsentSetting(string email, bool consentProvided);

    bool GetShouldSetupNuGetFeedSetting();

    void SaveShouldSetupNuGetFeedSetting(bool shouldSetupFeed);

    string[] GetLocalDBInstances();

    void SetLocalDBInstances(string[] localDBInstances);

    void AddLocalDBInstance(string instance);
}
