/*
 * Collects the installations related to an MSI installer. The first set is those found under the
 * installer's own upgrade code, with the relation that the installer itself reports. The second
 * set is those found under each extra upgrade code it lists, with the relation worked out by
 * comparing versions. The sets are merged with Union, so an installation found both ways appears
 * once only if RelatedInstaller equality treats the two entries as equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.Application.Helpers.RelatedInstallerDetector
{
    public class RelatedProductsInstallationsDetector : RelatedInstallationsDetector
    {
        public override IList<RelatedInstaller> GetRelatedInstallations(IMsiInstallerInfo installer)
        {
            // Relation comes from the installer's own GetRelation, not from the version comparison
            // used for related products.
            IList<RelatedInstaller> relatedToInstallerInstallations = InstallationDetectorHelper.GetRelatedInstallers(installer.UpgradeCode)
                .Select(i => new RelatedInstaller(i, installer.GetRelation(i)))
                .ToArray();

            var relatedProductsUpgradeCodes = installer.RelatedInstallersUpgradeCodes;
            // Null means no extra codes. An empty list reaches the same result through the union
            // path.
            if (relatedProductsUpgradeCodes == null)
            {
                return relatedToInstallerInstallations.ToArray();
            }

            // Related-product entries come first, because Union keeps the order of its left
            // sequence.
            return
                GetRelatedToProductInstallers(installer, relatedProductsUpgradeCodes)
                    .Union(relatedToInstallerInstallations)
                    .ToArray();
        }

        private IList<RelatedInstaller> GetRelatedToProductInstallers(IMsiInstallerInfo installer, IList<Guid> relatedProductsUpgradeCodes)
        {
            // Each extra upgrade code can yield several installations, and SelectMany flattens
            // them into one list.
            return relatedProductsUpgradeCodes.SelectMany(g => InstallationDetectorHelper.GetRelatedInstallers(g))
                    .Select(i => new RelatedInstaller(i, GetVersionRelation(installer, i)))
                    .ToArray();
        }

        /// <summary>
        /// Describes the found installation relative to the original. Example: an original at 2.0
        /// against a found 2.1 gives NewerVersion, 2.0 gives Identical, and 1.9 gives
        /// PreviousVersion.
        /// </summary>
        private InstallerRelation GetVersionRelation(IMsiInstallerInfo originalInstaller, IMsiInstallerInfo installer)
        {
            if (originalInstaller.Version < installer.Version)
            {
                return InstallerRelation.NewerVersion;
            }

            if (originalInstaller.Version == installer.Version)
            {
                return InstallerRelation.Identical;
            }

            return InstallerRelation.PreviousVersion;
        }
    }
}
