/*
 * Per-installer metadata read from an XML document rooted at an Msi element. Scalar settings are
 * attributes, and condition references are child elements. Related upgrade codes, prerequisites,
 * input fields, additional software and post-install actions are wrapper elements holding id
 * lists, which stay as ids for other code to resolve. The static Deserialize turns a metadata
 * string into an instance.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Telerik.CommonInstaller.DataModels.Detection;

namespace Telerik.CommonInstaller.DataModels.Immutable
{
    [XmlRoot("Msi")]
    public class MsiInstallerMetadata
    {
        public MsiInstallerMetadata()
        {
            // Repair counts as supported unless the XML sets HasRepair to false. XmlSerializer
            // runs this constructor first and then overwrites only the attributes that are
            // present.
            HasRepair = true;
        }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public bool SupportsSemanticParallelMajorVersions { get; set; }

        [XmlAttribute]
        public bool SupportsParallelMajorVersions { get; set; }

        /// <summary>
        /// Parsed as a GUID by the serializer; malformed text makes the whole deserialization fail.
        /// </summary>
        [XmlAttribute]
        public Guid ProductCode { get; set; }

        [XmlAttribute]
        public Guid UpgradeCode { get; set; }

        [XmlAttribute]
        public string VersionString { get; set; }

        [XmlAttribute]
        public long RequiredSpaceEstimate { get; set; }

        [XmlAttribute]
        public string TimeEstimateId { get; set; }

        [XmlAttribute]
        public bool HasRepair { get; set; }

        [XmlElement]
        public string RequiredConditionRef { get; set; }

        [XmlElement]
        public string BlockingConditionRef { get; set; }

        /// <summary>
        /// When a wrapper element is missing, its array stays null rather than empty.
        /// </summary>
        [XmlArray]
        [XmlArrayItem("UpgradeCode")]
        public Guid[] RelatedInstallersUpgradeCodes { get; set; }

        [XmlArray("Prerequisites")]
        [XmlArrayItem("Id")]
        public string[] PrerequisiteRefs { get; set; }

        [XmlArray("InputFields")]
        [XmlArrayItem("Id")]
        public string[] InputFieldInfoRefs { get; set; }

        [XmlArray("AdditionalSoftware")]
        [XmlArrayItem("Id")]
        public string[] AdditionalSoftwareInfoRefs { get; set; }

        [XmlArray("PostInstallActions")]
        [XmlArrayItem("Id")]
        public string[] PostInstallActionRefs { get; set; }

        [XmlElement]
        public string AdditionalParameters { get; set; }

        /// <summary>
        /// Builds a new XmlSerializer on each call. A malformed document, or one whose root is not
        /// Msi, throws InvalidOperationException, and a null string throws ArgumentNullException
        /// from StringReader.
        /// </summary>
        public static MsiInstallerMetadata Deserialize(string metadataString)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(MsiInstallerMetadata));
            using (var reader = new StringReader(metadataString))
            {
                return (MsiInstallerMetadata)serializer.Deserialize(reader);
            }
        }
    }
}
