/*
 * Installer description for an MSI package, extending InstallerInfo. Version and upgrade strategy
 * arrive as text and are parsed on every read. The AdditionalParameters XML fragment is parsed
 * once, in its setter, into a name-to-text dictionary that AdditionalParameters then returns.
 * DetectionInfo is built lazily from ProductCode and cached in a field.
 */
using System;
using System.Collections.Generic;
using Telerik.CommonInstaller.DataModels.Detection;
using System.Xml;
using System.Xml.Serialization;
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.DataModels
{
    public class MsiInstallerInfo : InstallerInfo, IMsiInstallerInfo
    {
        private DetectionInfoBase detectionInfo;
        private IDictionary<string, string> additionalParameters;
        private string additionalParametersString;

        [XmlElement("Version")]
        public string VersionString { get; set; }

        /// <summary>
        /// Parsed again on each read, so a null or malformed VersionString throws here rather than
        /// at load time.
        /// </summary>
        [XmlIgnore]
        public Version Version => new Version(VersionString);

        [XmlAttribute]
        public Guid ProductCode { get; set; }

        public Guid UpgradeCode { get; set; }

        public string Arguments { get; set; }

        public override DetectionInfoBase DetectionInfo
        {
            get
            {
                // Cached on first read, so changing ProductCode afterwards does not change the
                // detection returned.
                if (detectionInfo == null)
                {
                    detectionInfo = new ProductCodeDetectionInfo { ProductCode = ProductCode };
                }
                return detectionInfo;
            }
        }

        [XmlElement("UpgradeStrategy")]
        public string UpgradeStrategyString { get; set; }

        [XmlIgnore]
        public UpgradeStrategy UpgradeStrategy
        {
            get
            {
                // Enum.Parse is case-sensitive and also accepts numeric text; for example, "3"
                // gives SemanticParallelMajorVersions. An unknown name throws ArgumentException.
                if (!string.IsNullOrEmpty(UpgradeStrategyString))
                {
                    return (UpgradeStrategy)Enum.Parse(typeof(UpgradeStrategy), UpgradeStrategyString);
                }

                // A missing strategy defaults to SingleVersionInstalled, not Unknown.
                return UpgradeStrategy.SingleVersionInstalled;
            }
        }

        [XmlElement("AdditionalParameters")]
        public string AdditionalParametersString
        {
            get { return additionalParametersString; }
            set
            {
                additionalParametersString = value;
                // Because parsing happens here, a malformed fragment fails deserialization itself.
                // If this setter never runs, AdditionalParameters stays null rather than empty.
                additionalParameters = GetAdditionalParameters(value);
            }
        }

        public IDictionary<string, string> AdditionalParameters
        {
            get { return additionalParameters; }
        }

        [XmlIgnore]
        public IList<Guid> RelatedInstallersUpgradeCodes { get; set; }

        public virtual bool HasRepair { get; set; }

        /// <summary>
        /// For example, "&lt;A&gt;1&lt;/A&gt;&lt;B&gt;x&lt;/B&gt;" becomes A → "1" and B → "x".
        /// Null or empty input gives an empty dictionary.
        /// </summary>
        private static IDictionary<string, string> GetAdditionalParameters(string additionalParametersString)
        {
            var additionalParameters = new Dictionary<string, string>();

            if (string.IsNullOrEmpty(additionalParametersString))
            {
                return additionalParameters;
            }

            XmlDocument additionalParameterXmlDocument = new XmlDocument();
            // The fragment may hold several top-level elements, so it is wrapped in one root to
            // form valid XML.
            additionalParameterXmlDocument.LoadXml("<xmlRoot>" + additionalParametersString + "</xmlRoot>");

            // Each child is cast to XmlElement. Whitespace is dropped by default, but a comment or
            // bare text between elements fails the cast.
            foreach (XmlElement element in additionalParameterXmlDocument.FirstChild.ChildNodes)
            {
                // Add throws ArgumentException on a repeated element name, and nested markup is
                // flattened to its inner text.
                additionalParameters.Add(element.Name, element.InnerText);
            }

            return additionalParameters;
        }
    }
}
