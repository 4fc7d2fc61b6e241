/*
 * Combines the shared consent collector and provider contracts, adding collection that takes the
 * user's access token and email.
 */
using Telerik.CommonInstaller.InstallerUIBase.Privacy;
using Telerik.CommonInstaller.DataAccess.Privacy;

using Telerik.REST.Client.Models;

namespace Telerik.CommonInstaller.ControlPanel.Privacy
{
    public interface IControlPanelPrivacyAgreementConsentCollector : IPrivacyAgreementConsentCollector, IPrivacyAgreementConsentProvider
    {
        void CollectConsent(AccessToken userAccessToken, string userEmail);
    }
}
