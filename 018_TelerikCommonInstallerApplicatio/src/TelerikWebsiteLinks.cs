/*
 * Supplies the web addresses the installer opens, such as support, purchase, download and
 * post-install pages, through a lazily created singleton. Most properties return a fixed address.
 * Several consult a dictionary of custom links filled by AddCustomLinks, where a later call
 * overwrites earlier values for the same key. For the documentation, examples, getting-started,
 * demos and training links, the custom value is used only while ShouldUseProductSpecificURLs is
 * true, which is the default. The support, offline installer, install and local demos entries
 * ignore that flag. Per-product install links are found by appending a product code to the install
 * key.
 */
namespace Telerik.CommonInstaller.Application
{
    using System.Collections.Generic;

    public class TelerikWebsiteLinks : IInstallationFinishedUrls
    {
        /// <summary>
        /// Keys into customLinks. Supplied keys must match these strings exactly, since the
        /// dictionary uses the default case-sensitive comparer.
        /// </summary>
        private const string SupportUriKey = "SupportUri";
        private const string OfflineInstallersUriKey = "OfflineInstallersUri";
        private const string InstallUrlKey = "InstallUrl";
        private const string DocsAndSupportUrlKey = "DocsAndSupportUrl";
        /// <summary>
        /// The stored key string differs from the constant's name; a custom link must use the
        /// string value as written here.
        /// </summary>
        private const string SDKExamplesUrlKey = "SDKExamplestUrl";
        private const string GitHubRepoExamplesUrlKey = "GitHubRepoExamplesUrl";
        private const string OnlineTrainingUrlKey = "OnlineTrainingUrl";
        private const string GettingStartedUrlKey = "GettingStartedUrl";
        private const string DemosUrlKey = "DemosUrl";
        private const string LocalDemosRelativePathKey = "LocalDemosRelativePath";

        private static TelerikWebsiteLinks instance;

        private readonly IDictionary<string, string> customLinks;
        /// <summary>
        /// Set to true in the constructor. Turning it off makes the gated properties fall back to
        /// their built-in defaults without removing any custom entries.
        /// </summary>
        private bool shouldUseProductSpecificURLs;

        private TelerikWebsiteLinks()
        {
            this.customLinks = new Dictionary<string, string>();
            this.shouldUseProductSpecificURLs = true;
        }

        public static TelerikWebsiteLinks Instance
        {
            get
            {
                // Created on first access, so the whole process shares one dictionary of custom
                // links.
                if (instance == null)
                {
                    instance = new TelerikWebsiteLinks();
                }

                return instance;
            }
        }

        public string ForgotEmailOrPasswordUri
        {
            get { return "http://www.vendor.example/registration-login/forgotten-password"; }
        }

        public bool ShouldUseProductSpecificURLs
        {
            get
            {
                return this.shouldUseProductSpecificURLs;
            }

            set
            {
                this.shouldUseProductSpecificURLs = value;
            }
        }

        public string SupportUri
        {
            get
            {
                var supportUri = "http://www.vendor.example/support";

                // A custom value wins whenever it is present, regardless of
                // ShouldUseProductSpecificURLs.
                if (this.customLinks.ContainsKey(SupportUriKey))
                {
                    supportUri = this.customLinks[SupportUriKey];
                }

                return supportUri;
            }
        }

        public string OfflineInstallersUri
        {
            get
            {
                var offlineInstallersUri = "http://www.vendor.example/offline-trial-download";

                if (this.customLinks.ContainsKey(OfflineInstallersUriKey))
                {
                    offlineInstallersUri = this.customLinks[OfflineInstallersUriKey];
                }

                return offlineInstallersUri;
            }
        }

        public string DownloadProductsPageUri
        {
            get { return "http://www.vendor.example/download"; }
        }

        public string PrivacyPolicyUri
        {
            get { return "https://www.vendor-group.example/legal/privacy-center"; }
        }

        public string LicenseAgreementUrl
        {
            get { return "http://www.vendor.example/purchase/license-agreements"; }
        }

        public string DefaultPurchaseUri
        {
            get { return "http://www.vendor.example/purchase.aspx"; }
        }

        public string RenewProductUri
        {
            get { return "http://www.vendor.example/account/renewals-upgrades.aspx"; }
        }

        public string DownloadControlPanelUri
        {
            get { return "https://www.vendor.example/download-trial-file/v2/control-panel"; }
        }

        public string AccountUriString
        {
            get { return "http://www.vendor.example/account"; }
        }

        public string FeedbackUri
        {
            get { return "https://feedback.vendor.example/controlpanel"; }
        }

        public string DocsAndSupportUrl
        {
            get
            {
                var url = "https://www.vendor.example/support";
                // Needs both a custom entry and the flag. For example, with the flag false a
                // stored DocsAndSupportUrl is ignored and the default support address is returned.
                if (this.customLinks.ContainsKey(DocsAndSupportUrlKey) && this.ShouldUseProductSpecificURLs)
                {
                    url = this.customLinks[DocsAndSupportUrlKey];
                }

                return url;
            }
        }

        public string SDKExamplesUrl
        {
            get
            {
                // There is no built-in default: the result is an empty string, not null, when no
                // custom entry applies.
                var url = string.Empty;
                if (this.customLinks.ContainsKey(SDKExamplesUrlKey) && this.ShouldUseProductSpecificURLs)
                {
                    url = this.customLinks[SDKExamplesUrlKey];
                }

                return url;
            }
        }

        public string GitHubRepoExamplesUrl
        {
            get
            {
                // Same rule as SDKExamplesUrl: an empty string unless a custom entry exists and
                // the flag is on.
                var url = string.Empty;
                if (this.customLinks.ContainsKey(GitHubRepoExamplesUrlKey) && this.ShouldUseProductSpecificURLs)
                {
                    url = this.customLinks[GitHubRepoExamplesUrlKey];
                }

                return url;
            }
        }

        public string GettingStartedUrl
        {
            get
            {
                // Same rule as SDKExamplesUrl: an empty string unless a custom entry exists and
                // the flag is on.
                var url = string.Empty;
                if (this.customLinks.ContainsKey(GettingStartedUrlKey) && this.ShouldUseProductSpecificURLs)
                {
                    url = this.customLinks[GettingStartedUrlKey];
                }

                return url;
            }
        }

        public string LocalDemosRelativePath
        {
            get
            {
                // Not gated by the flag; empty when no custom entry exists.
                var path = string.Empty;
                if (this.customLinks.ContainsKey(LocalDemosRelativePathKey))
                {
                    path = this.customLinks[LocalDemosRelativePathKey];
                }

                return path;
            }
        }

        public string DemosUrl
        {
            get
            {
                var url = "http://www.vendor.example/support/demos";
                if (this.customLinks.ContainsKey(DemosUrlKey) && this.ShouldUseProductSpecificURLs)
                {
                    url = this.customLinks[DemosUrlKey];
                }

                return url;
            }
        }

        public string OnlineTrainingUrl
        {
            get
            {
                var url = "https://learn.vendor.example/learn";
                if (this.customLinks.ContainsKey(OnlineTrainingUrlKey) && this.ShouldUseProductSpecificURLs)
                {
                    url = this.customLinks[OnlineTrainingUrlKey];
                }

                return url;
            }
        }

        public string InstallUrl
        {
            get
            {
                var installUrl = "http://www.vendor.example/download/success";

                // Like SupportUri, this ignores ShouldUseProductSpecificURLs.
                if (this.customLinks.ContainsKey(InstallUrlKey))
                {
                    installUrl = this.customLinks[InstallUrlKey];
                }

                return installUrl;
            }
        }

        public string MultipleProductsInstallUrl
        {
            get { return "http://www.vendor.example/download/success/devtools"; }
        }

        public string UninstallUrl
        {
            get { return "http://www.vendor.example/download/uninstall"; }
        }

        /// <summary>
        /// Looks up InstallUrl followed directly by the product code, so code "ABC" gives the key
        /// "InstallUrlABC". Returns null, not the generic InstallUrl, when that key is absent. A
        /// null code yields the plain key "InstallUrl", because string concatenation treats null as
        /// empty.
        /// </summary>
        public string GetProductInstallUrl(string productCode)
        {
            string key = InstallUrlKey + productCode;
            if (this.customLinks.ContainsKey(key))
            {
                return this.customLinks[key];
            }

            return null;
        }

        /// <summary>
        /// Merges into the existing entries: new keys are added, existing keys are overwritten, and
        /// nothing is removed. A null value stored this way is returned unchanged by the properties
        /// that read it.
        /// </summary>
        public void AddCustomLinks(IDictionary<string, string> customLinks)
        {
            foreach (var kvp in customLinks)
            {
                this.customLinks[kvp.Key] = kvp.Value;
            }
        }
    }
}
