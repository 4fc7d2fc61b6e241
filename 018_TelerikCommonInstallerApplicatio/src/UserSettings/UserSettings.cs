/*
 * Data carrier for the user's installer preferences, which SettingsRepository reads from and
 * writes to stored settings. The constructor creates an empty ProxySettings, so the nested proxy
 * fields can be set without a null check.
 */
namespace Telerik.CommonInstaller.Application.UserSettings
{
    public class UserSettings
    {
        public UserSettings()
        {
            this.ProxySettings = new ProxySettings();
        }

        public string DownloadLocation { get; set; }

        public string InstallLocation { get; set; }

        public bool KeepPreviousParallelVersions { get; set; }

        public bool OfferBetaVersions { get; set; }

        public ProxySettings ProxySettings { get; set; }

        public bool ShouldSetupNuGetFeed { get; set; }

        public string[] LocalDBValues { get; set; }
    }
}
