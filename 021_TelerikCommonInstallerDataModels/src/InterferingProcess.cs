/*
 * Describes a process by process name and application name, with the product codes it affects.
 * Those codes are read from an AffectedProducts wrapper of ProductCode elements and kept as
 * strings.
 */
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels
{
    public class InterferingProcess
    {
        [XmlAttribute("ProcessName")]
        public string ProcessName { get; set; }
        
        [XmlAttribute("ApplicationName")]
        public string ApplicationName { get; set; }

        [XmlArray("AffectedProducts")]
        [XmlArrayItem("ProductCode")]
        public string[] AffectedProducts { get; set; }
    }
}
