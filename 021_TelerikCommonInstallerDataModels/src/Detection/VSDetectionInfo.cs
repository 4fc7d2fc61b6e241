/*
 * Detection condition for a VS installation: a SKU, a release and required packages. In XML the
 * Version element holds the year, and RequiredPackages is a wrapper of Package elements.
 */
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels.Detection
{
    public class VSDetectionInfo : DetectionInfoBase
    {
        [XmlElement("Sku")]
        public string Sku { get; set; }

        [XmlElement("Version")]
        public VSVersion VSVersion { get; set; }

        [XmlArray]
        [XmlArrayItem("Package")]
        public string[] RequiredPackages { get; set; }
    }
}
