/*
 * Additional software entry that overrides the selected flag, package and condition with plain
 * auto-properties.
 */
using Telerik.CommonInstaller.DataModels.Detection;

namespace Telerik.CommonInstaller.DataModels
{
    public class SqlServerAdditionalSoftware : AdditionalSoftware
    {
        public override bool Selected { get; set; }

        public override InstallPackage Package { get; set; }

        public override DetectionInfoBase Condition { get; set; }
    }
}
