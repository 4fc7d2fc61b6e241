/*
 * Every public query starts from the product's non-blocked packages and judges each one by the
 * detector's installed state and by the feature set fields the repository holds for its installer.
 * Except for the removal query, each then passes its list through AddPrerequisites. The
 * one-argument overloads pass true for includePrerequisites.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.DataModel.Fields;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.DataModels.Interfaces;
using Telerik.CommonInstaller.Detection;

namespace Telerik.CommonInstaller.Application
{
    /// <summary>
    /// Picks the packages of a product that an action works on. Blocked packages are never picked. A package
    /// with feature sets is installed when a feature is chosen that is not installed yet, changed when the
    /// chosen features differ from the installed ones, and removed during a change when none stays chosen.
    /// The missing prerequisites of the picked packages come first when asked for (and by default).
    /// </summary>
    public class InstallPackageFiltrator : IInstallPackageFiltrator
    {
        private readonly IFieldRepository fieldRepository;
        private readonly IPrerequisitesHelper prerequisitesHelper;
        private readonly IInstallationStateDetector installationStateDetector;

        public InstallPackageFiltrator(IFieldRepository fieldRepository, IPrerequisitesHelper prerequisitesHelper, IInstallationStateDetector installationStateDetector)
        {
            this.fieldRepository = fieldRepository;
            this.prerequisitesHelper = prerequisitesHelper;
            this.installationStateDetector = installationStateDetector;
        }

        public IEnumerable<IInstallPackage> GetProductPackagesToBeInstalled(IInstallable product)
        {
            return this.GetProductPackagesToBeInstalled(product, true);
        }

        public IEnumerable<IInstallPackage> GetProductPackagesToBeInstalled(IInstallable product, bool includePrerequisites)
        {
            // Installed packages are left out here even when more features are chosen for them;
            // GetProductPackagesToBeModified picks those up.
            var packages = product.InstallInfo.GetNonBlockedPackages()
                .Where(p => !this.CheckIsInstalled(p) && this.CheckHasFeaturesToInstall(p))
                .ToList();

            return this.AddPrerequisites(packages, includePrerequisites);
        }

        public IEnumerable<IInstallPackage> GetProductPackagesToBeModified(IInstallable product)
        {
            return this.GetProductPackagesToBeModified(product, true);
        }

        public IEnumerable<IInstallPackage> GetProductPackagesToBeModified(IInstallable product, bool includePrerequisites)
        {
            // An installed package counts when some feature set changes without being removed, and
            // one not yet installed counts when some feature is to be installed. A package without
            // feature set fields matches neither branch, because Any on no fields is false, so
            // such a package never appears in a modify.
            var packages = product.InstallInfo.GetNonBlockedPackages()
                .Where(p => this.CheckIsInstalled(p)
                    ? this.GetFeatureSetFields(p).Any(f => f.ShouldModify && !f.ShouldRemove)
                    : this.GetFeatureSetFields(p).Any(f => f.ShouldInstall))
                .ToList();

            return this.AddPrerequisites(packages, includePrerequisites);
        }

        public IEnumerable<IInstallPackage> GetProductPackagesToBeRepaired(IInstallable product)
        {
            return this.GetProductPackagesToBeRepaired(product, true);
        }

        public IEnumerable<IInstallPackage> GetProductPackagesToBeRepaired(IInstallable product, bool includePrerequisites)
        {
            // Repair takes every installed non-blocked package, whatever features are chosen.
            var packages = product.InstallInfo.GetNonBlockedPackages().Where(this.CheckIsInstalled).ToList();

            return this.AddPrerequisites(packages, includePrerequisites);
        }

        public IEnumerable<IInstallPackage> GetProductPackagesToBeRemovedDuringModify(IInstallable product)
        {
            // Unlike the other queries, this one adds no prerequisites and never returns a package
            // that is not installed.
            return product.InstallInfo.GetNonBlockedPackages()
                .Where(p => this.CheckIsInstalled(p) && this.GetFeatureSetFields(p).Any(f => f.ShouldRemove))
                .ToList();
        }

        private bool CheckIsInstalled(IInstallPackage package)
        {
            // Only the Installed state counts; any other state the detector reports is treated as
            // not installed.
            return this.installationStateDetector.GetInstallationState(package.Installer) == InstallationState.Installed;
        }

        private bool CheckHasFeaturesToInstall(IInstallPackage package)
        {
            var featureSetFields = this.GetFeatureSetFields(package).ToList();
            // Zero feature set fields gives true, so the package installs whole; two fields with
            // neither ShouldInstall set gives false.
            return featureSetFields.Count == 0 || featureSetFields.Any(f => f.ShouldInstall);
        }

        private IEnumerable<IFeatureSetField> GetFeatureSetFields(IInstallPackage package)
        {
            // OfType keeps only the feature set fields and drops the installer's other install
            // fields.
            return this.fieldRepository.GetInstallFields(package.Installer).OfType<IFeatureSetField>();
        }

        private IEnumerable<IInstallPackage> AddPrerequisites(IList<IInstallPackage> packages, bool includePrerequisites)
        {
            // An empty list returns early without asking the helper, so nothing is added when
            // there is nothing to install.
            if (!includePrerequisites || packages.Count == 0)
            {
                return packages;
            }

            // Prerequisites come first, then the packages; Distinct drops a later repeat of a
            // package returned by both, so it keeps its place among the prerequisites.
            return this.prerequisitesHelper.GetMissingNotBlockedPrerequisites(packages).Concat(packages).Distinct().ToList();
        }
    }
}
