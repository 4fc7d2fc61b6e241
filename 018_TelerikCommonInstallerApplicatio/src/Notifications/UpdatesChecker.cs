using System.Linq;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.DataModel.ProductVersionDetection;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;

namespace Telerik.CommonInstaller.Application.Notifications
{
    /// <summary>
    /// Counts the signed-in user's products that have an update to offer: a newer version, or the purchased
    /// edition of an installed trial. A session for the collection is started if none is.
    /// </summary>
    public class UpdatesChecker
    {
        private readonly string collectionCode;

        public UpdatesChecker(string collectionCode)
        {
            this.collectionCode = collectionCode;
        }

        public int GetUpdatesCount()
        {
            if (!SessionService.Instance.IsSessionStarted)
            {
                SessionService.Instance.StartSession(this.collectionCode);
            }

            var productCollection = ProductService.Instance.GetControlPanelProductCollection();
            var items = new ControlPanelItemModelFactory().GetControlPanelItemModels(productCollection);

            return items.Count(i => i.CheckShouldOfferUpdate() || CheckShouldOfferTrialToDevUpdate(i));
        }

        private static bool CheckShouldOfferTrialToDevUpdate(ControlPanelItemModel item)
        {
            var installedVersion = item.LatestInstalledProductVersion as IDeterminedProductVersion;

            return installedVersion != null
                && item.LicenseType == LicenseType.Purchase
                && installedVersion.LicenseType == LicenseType.Trial
                && installedVersion.LaunchDate <= item.LatestVersion.LaunchDate;
        }
    }
}
