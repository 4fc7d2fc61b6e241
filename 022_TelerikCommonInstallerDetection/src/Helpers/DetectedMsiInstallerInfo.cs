/*
 * Represents an MSI product found on the machine as an installer description, so it can be handled
 * through the same IMsiInstallerInfo contract as configured installers. Name, version, product
 * code and upgrade code are fixed at construction. Every other member returns a fixed default (no
 * input fields, prerequisites, conditions or repair, zero space, single-version upgrade) or is a
 * settable property that stays null until assigned. Detection always uses the product code.
 */
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.DataModels.Detection;
using Telerik.CommonInstaller.DataModels.Installation;
using Telerik.CommonInstaller.DataModels.Interfaces;
using Telerik.CommonInstaller.DataModels.PostInstallerActions;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.Detection.Helpers
{
    class DetectedMsiInstallerInfo : IMsiInstallerInfo
    {
        readonly string name;
        readonly Version version;

        readonly Guid productCode;
        readonly Guid upgradeCode;

        private DetectionInfoBase detectionInfo;

        public DetectedMsiInstallerInfo(string name, Version version, Guid productCode, Guid upgradeCode)
        {
            this.name = name;
            this.version = version;
            this.productCode = productCode;
            this.upgradeCode = upgradeCode;
        }

        public string Name => name;

        public string ShortName => string.Empty;

        public Version Version => version;

        public Guid ProductCode => productCode;

        public Guid UpgradeCode => upgradeCode;

        /// <summary>
        /// A new empty array is returned on every read, so callers never share a list they could
        /// add to.
        /// </summary>
        public IList<InputFieldInfo> InputFields => new InputFieldInfo[0];

        public List<InputFieldInfoRef> InputFieldInfoRefs { get; set; }

        public IDictionary<string, string> AdditionalParameters { get; set; }

        public UpgradeStrategy UpgradeStrategy => UpgradeStrategy.SingleVersionInstalled;

        public bool Hidden => false;

        public double RequiredSpaceEstimate => 0L;

        public InstallerTimeEstimate TimeEstimate { get; set; }

        public DetectionInfoBase BlockingCondition => null;

        public DetectionInfoBase RequiredCondition => null;

        public IList<IPrerequisiteInfo> Prerequisites => new IPrerequisiteInfo[0];

        public IList<IAdditionalSoftwareInfo> AdditionalSoftwareInfos { get; set; }

        public List<AdditionalSoftwareRef> AdditionalSoftwareRefs { get; set; }

        public IList<StartProcessActionInfo> PostInstallActions { get; set; }

        /// <summary>
        /// Built from ProductCode on the first read and cached in detectionInfo, so later reads
        /// return the same instance; nothing resets it.
        /// </summary>
        public DetectionInfoBase DetectionInfo =>
            detectionInfo ?? (detectionInfo = new ProductCodeDetectionInfo
            {
                ProductCode = ProductCode
            });

        public string Arguments => string.Empty;

        public bool HasRepair => false;

        [XmlIgnore]
        public IList<Guid> RelatedInstallersUpgradeCodes { get; set; }
    }
}
