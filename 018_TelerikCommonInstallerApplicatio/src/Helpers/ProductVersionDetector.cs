/*
 * Reports which version of the product is already on the machine by combining two sources.
 * InstalledProductDetector yields determined versions that carry launch dates.
 * RelatedInstallationsDetector classifies related installations by their relation to each MSI
 * package being installed. GetLatestInstalledProductVersion checks these in priority order: a
 * newer undetermined installation, then the latest determined version, then an older, parallel,
 * conflicting or identical installation. It returns null when none is found, and non-MSI packages
 * never take part in the related-installation checks.
 */
using System.Linq;
using Telerik.CommonInstaller.Application.Helpers.RelatedInstallerDetector;
using Telerik.CommonInstaller.DataModels.Comparers;
using Telerik.CommonInstaller.DataModels.Detection;
using Telerik.CommonInstaller.Application.DataModel.ProductVersionDetection;
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public class ProductVersionDetector : IProductVersionDetector
    {
        private readonly RelatedInstallationsDetector relatedInstallerDetector;
        private readonly InstalledProductDetector determinedProductVersionsDetector;
        private readonly IInstallInfo installInfo;

        public ProductVersionDetector(IInstallInfo installInfo, InstalledProductDetector determinedProductVersionsDetector,
                                      RelatedInstallationsDetector relatedInstallerDetector)
        {
            this.relatedInstallerDetector = relatedInstallerDetector;
            this.determinedProductVersionsDetector = determinedProductVersionsDetector;
            this.installInfo = installInfo;
        }

        /// <summary>
        /// True when more than one determined version is found, or when a single MSI package has
        /// more than one related installation. Counts from different packages are not added
        /// together.
        /// </summary>
        public bool CheckMultipleVersionsInstalled()
        {
            if (determinedProductVersionsDetector.GetInstalledVersions().Count > 1)
            {
                return true;
            }

            foreach (var package in installInfo.InstallPackages)
            {
                if (package.Installer is IMsiInstallerInfo
                    && relatedInstallerDetector.GetRelatedInstallations((IMsiInstallerInfo)package.Installer).Count > 1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A newer installation is checked first. Otherwise the latest determined version would be
        /// reported even when something newer is present.
        /// </summary>
        public virtual IInstalledProductVersion GetLatestInstalledProductVersion()
        {
            var installedNotDeterminedVersion = CheckForNewerInstalledUndeterminedVersion();
            if (installedNotDeterminedVersion != null)
            {
                return installedNotDeterminedVersion;
            }

            var installedDeterminedProductVersion = GetLatestInstalledDeterminedVersion();
            if (installedDeterminedProductVersion != null)
            {
                return installedDeterminedProductVersion;
            }

            var installedUndeterminedVersion = CheckForOlderOrSameInstalledUndeterminedVersions();
            return installedUndeterminedVersion;
        }

        /// <summary>
        /// Returns as soon as one package has a match. The relation reported is that of the first
        /// matching related installation in the detector's order, not the closest version.
        /// </summary>
        private IUndeterminedProductVersion CheckForOlderOrSameInstalledUndeterminedVersions()
        {
            var packages = installInfo.InstallPackages.Where(p => p.Installer is IMsiInstallerInfo).Select(p => p.Installer as IMsiInstallerInfo).ToArray();
            foreach (var installer in packages)
            {
                var relatedInstallers = relatedInstallerDetector.GetRelatedInstallations(installer)
                    .Where(i => i.Relation == InstallerRelation.PreviousVersion
                             || i.Relation == InstallerRelation.ParallelPreviousVersion
                             || i.Relation == InstallerRelation.ConflictingVersion
                             || i.Relation == InstallerRelation.Identical);

                if (relatedInstallers.Any())
                {
                    return new UndeterminedProductVersion(relatedInstallers.First().Relation);
                }
            }

            return null;
        }

        /// <summary>
        /// The first package with any newer related installation decides the result. The relation
        /// is always NewerVersion.
        /// </summary>
        private IUndeterminedProductVersion CheckForNewerInstalledUndeterminedVersion()
        {
            var packages = installInfo.InstallPackages.Where(p => p.Installer is IMsiInstallerInfo).Select(p => p.Installer as IMsiInstallerInfo).ToArray();
            foreach (var installer in packages)
            {
                var relatedInstallers = relatedInstallerDetector.GetRelatedInstallations(installer)
                    .Where(i => i.Relation == InstallerRelation.NewerVersion).ToArray();

                if (relatedInstallers.Any())
                {
                    return new UndeterminedProductVersion(InstallerRelation.NewerVersion);
                }
            }

            return null;
        }

        /// <summary>
        /// Sorts by LaunchDate and takes the last entry, so the most recent launch wins. Because
        /// OrderBy is stable, among equal dates the last one in detector order wins. An empty
        /// result gives null.
        /// </summary>
        private IDeterminedProductVersion GetLatestInstalledDeterminedVersion()
        {
            var installedDeterminedProductVersion =
                determinedProductVersionsDetector.GetInstalledVersions().OrderBy(x => x.LaunchDate).LastOrDefault();

            return installedDeterminedProductVersion;
        }
    }
}
