using System;
using System.Net;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.UserSettings;
using Telerik.CommonInstaller.SystemWrappers.Helpers;
using Telerik.CommonInstaller.Tests.Services;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P018
{
    // The user's settings as the options dialog saves them and the programs read them. On Mono a setting changed in
    // place (the privacy consent dictionary added to) is not written to the settings file, so the consent is read
    // back before the settings are reloaded. The run's default web proxy (ServicesStandIn's) is put back afterwards.
    [Collection(ServicesStandIn.Collection)]
    public class SettingsTests
    {
        [Fact]
        public void SettingsAreSavedAndReadBackAndTheStartSetsTheFoldersAndTheProxy()
        {
            IWebProxy runProxy = WebRequest.DefaultWebProxy;
            var repository = new SettingsRepository();
            UserSettings before = repository.GetCurrentSettings();
            try
            {
                repository.EnsureSettingsInitialized();
                UserSettings settings = repository.GetCurrentSettings();
                Assert.Equal(new DirectoryLocator().GetDownloadDirectory(), settings.DownloadLocation);
                Assert.Equal(new DirectoryLocator().GetDefaultInstallDir(), settings.InstallLocation);

                settings.OfferBetaVersions = true;
                settings.KeepPreviousParallelVersions = false;
                settings.ProxySettings = new ProxySettings { Proxy = "proxy.example", Port = 8080, ProxyRequiresAuthentication = true, Username = @"OFFICE\dev", Password = "secret" };
                repository.Save(settings);
                repository.SavePrivacyAgreementConsentSetting("Dev@Example.test", true);
                repository.SaveShouldSetupNuGetFeedSetting(false);

                Assert.True(repository.CheckPrivacyAgreementConsentSettingSaved("dev@example.test"));
                Assert.True(repository.GetPrivacyAgreementConsentSetting("dev@example.test"));
                Assert.Throws<ArgumentOutOfRangeException>(() => repository.GetPrivacyAgreementConsentSetting("other@example.test"));
                Assert.False(InstallationHelper.Instance.KeepPreviousParallelVersions);
                UserSettings saved = new SettingsRepository().GetCurrentSettings();
                Assert.True(saved.OfferBetaVersions);
                Assert.False(saved.KeepPreviousParallelVersions);
                Assert.False(saved.ProxySettings.UseInternetExplorerSettings);
                Assert.Equal("secret", saved.ProxySettings.Password);
                Assert.False(repository.GetShouldSetupNuGetFeedSetting());

                repository.EnsureSettingsInitialized();

                var proxy = Assert.IsType<WebProxy>(WebRequest.DefaultWebProxy);
                Assert.Equal(new Uri("http://proxy.example:8080/"), proxy.Address);
                Assert.Equal("OFFICE", ((NetworkCredential)proxy.Credentials).Domain);
                Assert.Equal("dev", ((NetworkCredential)proxy.Credentials).UserName);

                // The options dialog saves the system proxy turned off with no proxy and no port; the next start
                // connects directly, as the session that saved it did.
                settings.ProxySettings = new ProxySettings { Proxy = string.Empty, Port = null };
                repository.Save(settings);
                repository.EnsureSettingsInitialized();
                Assert.Null(WebRequest.DefaultWebProxy);
            }
            finally
            {
                repository.Save(before);
                repository.SaveShouldSetupNuGetFeedSetting(true);
                WebRequest.DefaultWebProxy = runProxy;
            }
        }
    }
}
