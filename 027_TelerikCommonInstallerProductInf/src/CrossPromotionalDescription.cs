/*
 * Maps a promotional block with a title, body text and one link, each read from its own child
 * element.
 */
using System;
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.ProductInfoService {

    public class CrossPromotionalDescription {

        [XmlElement]
        public String Title { get; set; }

        [XmlElement]
        public String Text { get; set; }

        [XmlElement]
        public ExternalReference Link { get; set; }
    }
}
