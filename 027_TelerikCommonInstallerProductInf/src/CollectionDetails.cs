/*
 * Maps one XML collection record: name, description, color and code are read from attributes, and
 * each repeated ProductCode child element becomes one ProductCodes entry.
 */
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.ProductInfoService {
    public class CollectionDetails {

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Description { get; set; }

        [XmlAttribute]
        public string Color { get; set; }

        [XmlAttribute]
        public string CollectionCode { get; set; }

        [XmlElement("ProductCode")]
        public string[] ProductCodes { get; set; }
    }
}
