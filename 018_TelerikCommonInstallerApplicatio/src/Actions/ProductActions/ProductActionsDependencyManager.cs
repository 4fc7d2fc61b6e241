/*
 * Works out how one planned product action interacts with the others by comparing ProductVersion
 * relations and version identity. For an install, update or trial-to-dev update, it finds the
 * uninstalls that action triggers and the actions on previous versions it conflicts with. For any
 * action, it separates same-version actions into those that match it and those that clash. When
 * the InstallationHelper's KeepPreviousParallelVersions is false, both the triggered and the
 * conflicting sets grow to cover parallel previous versions.
 */
using System.Collections.Generic;
using System.Linq;

using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.DataModel;

namespace Telerik.CommonInstaller.Application.Actions.ProductActions
{
    public class ProductActionsDependencyManager
    {
        private readonly InstallationHelper installationHelper;

        public ProductActionsDependencyManager(InstallationHelper installationHelper)
        {
            this.installationHelper = installationHelper;
        }

        /// <summary>
        /// Returns empty for any action that is not an install, update or trial-to-dev update.
        /// Otherwise it returns the uninstall actions whose product has a ConflictingVersion
        /// relation from this product's side.
        /// </summary>
        public virtual IEnumerable<ProductUninstallAction> GetTriggeredRemoveActions(ProductInstallActionBase productAction, IEnumerable<ProductInstallActionBase> actions)
        {
            if (!(productAction is ProductInstallAction || productAction is ProductUpdateAction || productAction is ProductTrialToDevUpdateAction))
            {
                return new ProductUninstallAction[0];
            }

            // Both the conflict filter and the parallel filter draw from this uninstall-only
            // array, so no other action kind is ever triggered.
            var uninstallActions = actions
                .Where(p => p is ProductUninstallAction)
                .Select(a => a as ProductUninstallAction).ToArray();

            var triggeredUninstallActions = uninstallActions
                .Where(a => productAction.Product.GetRelation(a.Product) == ProductVersionRelation.ConflictingVersion)
                .ToList();

            // For example, with the flag false, an uninstall of a ParallelPreviousVersion is
            // returned along with the ConflictingVersion ones; with it true, it is left alone.
            if (!installationHelper.KeepPreviousParallelVersions)
            {
                triggeredUninstallActions.AddRange(uninstallActions.Where(a => productAction.Product.GetRelation(a.Product) == ProductVersionRelation.ParallelPreviousVersion).ToList());
            }

            return triggeredUninstallActions;
        }

        /// <summary>
        /// Uses the same gating as GetTriggeredRemoveActions; the empty result is typed
        /// ProductUninstallAction[] but is returned as the base sequence.
        /// </summary>
        public virtual IEnumerable<ProductInstallActionBase> GetPreviousVersionsConflictingActions(ProductInstallActionBase productAction, IEnumerable<ProductInstallActionBase> actions)
        {
            if (!(productAction is ProductInstallAction || productAction is ProductUpdateAction || productAction is ProductTrialToDevUpdateAction))
            {
                return new ProductUninstallAction[0];
            }

            // Only these six action kinds are considered, so a ProductUninstallAllAction never
            // appears among the conflicts.
            var productActions = actions
                .Where(p => p is ProductInstallAction || p is ProductUpdateAction || p is ProductTrialToDevUpdateAction || p is ProductModifyAction || p is ProductRepairAction || p is ProductUninstallAction)
                .ToArray();

            // Any considered action on a PreviousVersion of this product conflicts with it.
            var conflictingActions = productActions
                .Where(a => productAction.Product.GetRelation(a.Product) == ProductVersionRelation.PreviousVersion)
                .ToList();

            // When parallel versions are not kept, only modify and repair actions on a
            // ParallelPreviousVersion are added; installs and uninstalls of parallel versions are
            // not.
            if (!installationHelper.KeepPreviousParallelVersions)
            {
                var modifyAndRepairActions = actions
                    .Where(p => p is ProductModifyAction || p is ProductRepairAction)
                    .ToArray();

                conflictingActions.AddRange(modifyAndRepairActions
                    .Where(a => productAction.Product.GetRelation(a.Product) == ProductVersionRelation.ParallelPreviousVersion)
                    .ToList());
            }

            return conflictingActions;
        }

        /// <summary>
        /// Returns actions on the identical version that do not match this one. Because Except uses
        /// default equality and removes duplicates, a repeated action appears once. For example,
        /// for an install, a repair of the same version is returned, but another install or update
        /// of it is not.
        /// </summary>
        public virtual IEnumerable<ProductInstallActionBase> GetSameVersionConflictingActions(ProductInstallActionBase productAction, IEnumerable<ProductInstallActionBase> actions)
        {
            var productActions = actions
                .Where(a => CheckAreSameVersion(a.Product, productAction.Product))
                .ToArray();

            var matchingActions = GetMatchingActions(productAction, actions);

            return productActions.Except(matchingActions).ToArray();
        }

        /// <summary>
        /// Uninstall-all matches every plain uninstall regardless of product or version. Install,
        /// update and trial-to-dev update match one another on the same version. Any other kind
        /// matches only actions of its exact runtime type on the same version.
        /// </summary>
        public virtual IEnumerable<ProductInstallActionBase> GetMatchingActions(ProductInstallActionBase productAction, IEnumerable<ProductInstallActionBase> actions)
        {
            var matchingActions = new List<ProductInstallActionBase>();

            if (productAction is ProductUninstallAllAction)
            {
                // GetType equality rather than 'is', so only exact ProductUninstallAction
                // instances count.
                matchingActions.AddRange(actions
                    .Where(a => a.GetType() == typeof(ProductUninstallAction))
                    .ToArray());
            }
            else if (productAction is ProductUpdateAction || productAction is ProductInstallAction || productAction is ProductTrialToDevUpdateAction)
            {
                matchingActions.AddRange(actions
                    .Where(a => CheckAreSameVersion(a.Product, productAction.Product) && (a is ProductInstallAction || a is ProductTrialToDevUpdateAction || a is ProductUpdateAction))
                    .ToArray());
            }
            else
            {
                matchingActions.AddRange(actions
                .Where(a => CheckAreSameVersion(a.Product, productAction.Product) && a.GetType() == productAction.GetType())
                .ToArray());
            }

            return matchingActions;
        }

        /// <summary>
        /// Version identity is all four fields together; for example, the same Code and Version
        /// with a Trial versus a Purchase license counts as different.
        /// </summary>
        private bool CheckAreSameVersion(ProductVersion first, ProductVersion second)
        {
            return first.Code == second.Code
                && first.LicenseType == second.LicenseType
                && first.LaunchDate == second.LaunchDate
                && first.Version == second.Version;
        }
    }
}
