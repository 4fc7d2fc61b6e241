/*
 * Detection condition keyed by an upgrade code with a maximum version. The version is stored as
 * text and parsed by System.Version on every read of MaximalVersion, so a null or malformed string
 * throws when the property is read, not when the XML is loaded.
 */
using System;
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels.Detection
{
    public class MaximalVersionDetectionInfo : DetectionInfoBase
    {
        public Guid UpgradeCode { get; set; }

        [XmlElement("MaximalVersion")]
        public string MaximalVersionString { get; set; }

        [XmlIgnore]
        public virtual Version MaximalVersion => new Version(MaximalVersionString);
    }
}
