/*
 * Describes one product as read from a Product XML element, including notes, links, ordering and a
 * promotional block. Product families arrive as one semicolon-separated string and are split into
 * an array as soon as that string is set. As a result, ProductFamilies reflects the latest
 * assignment without parsing on each read.
 */
using System;
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.ProductInfoService {

    public class ProductDetails {
        string productFamiliesString;
        /// <summary>
        /// Starts empty so ProductFamilies never returns null, even when the XML has no
        /// ProductFamilies element.
        /// </summary>
        string[] productFamilies = new string[0];

        public string Name { get; set; }
        public string Description { get; set; }
        public string ShortDescription { get; set; }
        public string HomePageLink { get; set; }
        public string Note { get; set; }

        [XmlElement("NoteLink")]
        public ExternalReference NoteLink {
            get;
            set;
        }

        public string ProductCode { get; set; }
        public string ProductGroup { get; set; }
        public string ProductImage { get; set; }
        public string DocumentationUrl { get; set; }
        public string ProductColor { get; set; }

        public int Order {
            get;
            set;
        }

        [XmlElement("ProductFamilies")]
        public string ProductFamiliesString {
            get {
                return this.productFamiliesString;
            }
            set {
                productFamiliesString = value;
                if (String.IsNullOrEmpty(value)) {
                    this.productFamilies = new string[0];
                    return;
                }

                // Splits on every semicolon and keeps empty pieces: "A;;B" yields three entries,
                // the middle one empty.
                this.productFamilies = value.Split(';');
            }
        }

        [XmlIgnore]
        public string[] ProductFamilies {
            get {
                return this.productFamilies;
            }
        }

        [XmlElement("ExternalReference")]
        public ExternalReference[] ExternalReferences {
            get;
            set;
        }

        [XmlElement]
        public CrossPromotionalDescription CrossPromotionalDescription {
            get;
            set;
        }
    }
}
