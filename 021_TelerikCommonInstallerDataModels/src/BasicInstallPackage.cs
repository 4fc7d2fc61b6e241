/*
 * Pairs an installer description with the source it is obtained from; both are set only in the
 * constructor, because the setters are private.
 */
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.DataModels
{
    public class BasicInstallPackage : IInstallPackage
    {
        public BasicInstallPackage(IInstallerInfo installer, SourceInfoBase downloadInfo)
        {
            this.Installer = installer;
            this.SourceInfo = downloadInfo;
        }

        public IInstallerInfo Installer { get; private set; }

        public SourceInfoBase SourceInfo { get; private set; }
    }
}
