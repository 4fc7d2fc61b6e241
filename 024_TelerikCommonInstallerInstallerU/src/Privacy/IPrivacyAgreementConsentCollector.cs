/*
 * Extends the consent provider with two ways to collect consent: from a user's access token or
 * from a country.
 */
using Telerik.CommonInstaller.DataAccess.Privacy;
using Telerik.REST.Client.Models;

namespace Telerik.CommonInstaller.InstallerUIBase.Privacy
{
    public interface IPrivacyAgreementConsentCollector : IPrivacyAgreementConsentProvider
    {
        void CollectConsent(AccessToken userAccessToken);
        void CollectConsent(string country);
    }
}
