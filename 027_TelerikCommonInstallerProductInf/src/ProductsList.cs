/*
 * Root of a Products XML document; each Product element becomes one ProductDetails.
 */
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.ProductInfoService {
    [XmlRoot("Products")]
    public class ProductsList {

        [XmlElement("Product")]
        public ProductDetails[] Products { get; set; }
    }
}
