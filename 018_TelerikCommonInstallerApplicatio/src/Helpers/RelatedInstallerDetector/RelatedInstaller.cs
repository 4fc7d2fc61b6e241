/*
 * Pairs an installer with its relation to another installer; both values are fixed at
 * construction.
 */
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.Application.Helpers.RelatedInstallerDetector
{
    public class RelatedInstaller
    {
        public RelatedInstaller(IInstallerInfo installer, InstallerRelation relation)
        {
            this.Installer = installer;
            this.Relation = relation;
        }

        public IInstallerInfo Installer { get; private set; }

        public virtual InstallerRelation Relation { get; private set; }
    }
}
