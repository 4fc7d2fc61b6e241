/*
 * Finds the installations that share an installer's upgrade code and pairs each one with its
 * relation to that installer, as computed by GetRelation.
 */
namespace Telerik.CommonInstaller.Application.Helpers.RelatedInstallerDetector
{
    using System.Collections.Generic;
    using System.Linq;
    using Telerik.CommonInstaller.DataModels.Interfaces;
    using Telerik.CommonInstaller.Detection;

    public class RelatedInstallationsDetector
    {
        private InstallationStateDetector installationDetectorHelper;

        /// <summary>
        /// Creates the InstallationStateDetector on first use and reuses it afterwards; being
        /// virtual, a subclass can return a different detector.
        /// </summary>
        protected virtual InstallationStateDetector InstallationDetectorHelper
        {
            get
            {
                if (this.installationDetectorHelper == null)
                {
                    this.installationDetectorHelper = new InstallationStateDetector();
                }

                return this.installationDetectorHelper;
            }
        }

        public virtual IList<RelatedInstaller> GetRelatedInstallations(IMsiInstallerInfo installer)
        {
            // ToArray evaluates the query at once, so each call returns a separate, fully built
            // snapshot.
            return InstallationDetectorHelper.GetRelatedInstallers(installer.UpgradeCode)
                .Select(p => new RelatedInstaller(p, installer.GetRelation(p)))
                    .ToArray();
        }
    }
}
