/*
 * A titled link whose Title and Url are both read from XML attributes.
 */
namespace Telerik.CommonInstaller.ProductInfoService {
    using System.Xml.Serialization;

    public class ExternalReference {

        [XmlAttribute]
        public string Title { get; set; }

        [XmlAttribute]
        public string Url { get; set; }
    }
}
