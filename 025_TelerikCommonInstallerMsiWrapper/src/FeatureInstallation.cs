/*
 * Wraps a library feature record and exposes only whether the feature is installed locally. The
 * check is virtual, so a subclass can override it.
 */
namespace Telerik.CommonInstaller.MsiWrappers.WindowsInstaller
{
    public class FeatureInstallation
    {
        private readonly Microsoft.Deployment.WindowsInstaller.FeatureInstallation featureInstallation;

        public FeatureInstallation(Microsoft.Deployment.WindowsInstaller.FeatureInstallation featureInstallation)
        {
            this.featureInstallation = featureInstallation;
        }

        /// <summary>
        /// Only the Local state counts; every other state reports false.
        /// </summary>
        public virtual bool IsInstalled => featureInstallation.State == Microsoft.Deployment.WindowsInstaller.InstallState.Local;
    }
}
