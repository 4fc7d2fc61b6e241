/*
 * Extends the detection base with an Sku element and a required-package list for XML
 * serialization.
 */
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels.Detection
{
    public class VS2017DetectionInfo : DetectionInfoBase
    {
        [XmlElement("Sku")]
        public string Sku { get; set; }

        /// <summary>
        /// The unnamed wrapper element keeps the property name, so each string serializes as a
        /// Package child.
        /// </summary>
        [XmlArray]
        [XmlArrayItem("Package")]
        public string[] RequiredPackages { get; set; }
    }
}
