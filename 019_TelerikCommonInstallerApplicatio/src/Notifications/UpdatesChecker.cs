/*
 * Builds, at construction, the list of product updates to offer the signed-in user. It reads the
 * stored login and sets it on the shared AuthenticationService before asking
 * ControlPanelProductService for the Control Panel items. Each item then gives at most one Update:
 * a trial-to-developer update when the latest installed edition is a trial of a purchased product,
 * or otherwise an ordinary update when the item asks for one. A missing login or a service failure
 * gives an empty list.
 */
using System.Collections.Generic;
using Telerik.CommonInstaller.Application.ControlPanel.DataModel;
using Telerik.CommonInstaller.Application.ControlPanel.Services;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.DataModel.ProductVersionDetection;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.ProductVersionService;

namespace Telerik.CommonInstaller.Application.ControlPanel.Notifications
{
    public class UpdatesChecker
    {
        public UpdatesChecker()
        {
            ISingleSignOnHelper credentialHelper = new UserCredentialRepository();
            // This must be set before InitializeUpdates, which reads the login through it.
            this.authenticationDataHelper = new AuthenticationDataHelper(credentialHelper);
            this.InitializeUpdates();
        }

        public IList<Update> Updates
        {
            get;
            private set;
        }
        
        private readonly IAuthenticationDataHelper authenticationDataHelper;

        private void InitializeUpdates()
        {
            // Updates is assigned first so it is an empty list, never null, on every early return.
            this.Updates = new List<Update>();

            var controlPanelItems = this.GetControlPanelProductVersions();
            if (controlPanelItems == null || controlPanelItems.Count == 0)
            {
                return;
            }

            foreach (var item in controlPanelItems)
            {
                // The two conditions exclude each other, so each item adds at most one update. The
                // flag on Update is false here and true in the trial-to-developer branch below.
                if (item.CheckShouldOfferUpdate() && !this.CheckShouldOfferTrialToDevUpdate(item))
                {
                    this.Updates.Add(new Update(
                        item.LatestVersion.Name,
                        item.LatestVersion.Version,
                        item.LatestVersion.LaunchDate,
                        false));
                }

                if (this.CheckShouldOfferTrialToDevUpdate(item))
                {
                    this.Updates.Add(new Update(
                        item.LatestVersion.Name,
                        item.LatestVersion.Version,
                        item.LatestVersion.LaunchDate,
                        true));
                }
            }           
        }
        
        private IList<ControlPanelItemModel> GetControlPanelProductVersions()
        {
            var credential = this.authenticationDataHelper.ReadLoginData();

            if (credential == null)
            {
                return new ControlPanelItemModel[0]; 
            }

            var authenticationService = AuthenticationService.Instance;
            // The credential is set on the shared singleton before the service call and stays set
            // afterwards.
            authenticationService.CurrentUserCredential = credential;
            try
            {
                var controlPanelItems = ControlPanelProductService.GetControlPanelItemModels(null, null);
                return controlPanelItems;
            }
            catch (ProductVersionServiceException)
            {
                // just preventing an exception on the main form
                return new ControlPanelItemModel[0]; 
            }           
        }

        /// <summary>
        /// Perform a check for trial to dev update.
        /// </summary>
        /// <remarks>
        /// This method performs the following check: if the latest installed edition of the product is a trial version (along with a
        /// purchased version of the product that is not older), we offer the upgrade as a Trial2Dev upgrade.
        /// </remarks>
        private bool CheckShouldOfferTrialToDevUpdate(ControlPanelItemModel controlPanelItemModel)
        {
            var latestVersionModel = controlPanelItemModel.LatestInstalledProductVersion as IDeterminedProductVersion;

            // The cast yields null when no installed version is present or it is not an
            // IDeterminedProductVersion. Either that or a non-purchased item license rules out a
            // trial-to-developer update.
            if (latestVersionModel == null ||
                controlPanelItemModel.LicenseType != LicenseType.Purchased)
            {
                return false;
            }

            // For example, a purchased product whose installed edition is a trial launched no
            // later than the item's latest version yields true. A trial newer than the latest
            // version yields false.
            var trialVersionInstalled =
                latestVersionModel.LicenseType == LicenseType.InTrial &&
                latestVersionModel.LaunchDate <= controlPanelItemModel.LatestVersion.LaunchDate;

            return trialVersionInstalled;
        }
    }
}
