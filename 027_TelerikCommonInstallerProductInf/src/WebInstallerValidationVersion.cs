/*
 * Reads one MinVersion attribute from a ValidationVersion root and parses it into a Version on
 * every read of MinVersion.
 */
using System;
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.ProductInfoService {

    [XmlRoot("ValidationVersion")]
    public class WebInstallerValidationVersion {
        public Version MinVersion {
            get {
                return new Version(this.MinVersionAsString);
            }
        }

        [XmlAttribute("MinVersion")]
        public string MinVersionAsString { get; set; }
    }
}
