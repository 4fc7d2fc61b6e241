/*
 * Detection condition keyed by an upgrade code with a minimum version. The version is stored as
 * text and parsed by System.Version on every read of MinimalVersion, so a null or malformed string
 * throws when the property is read, not when the XML is loaded.
 */
using System;
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels.Detection
{
    public class MinimalVersionDetectionInfo : DetectionInfoBase
    {
        public Guid UpgradeCode { get; set; }

        [XmlElement("MinimalVersion")]
        public string MinimalVersionString { get; set; }

        [XmlIgnore]
        public virtual Version MinimalVersion => new Version(MinimalVersionString);
    }
}
