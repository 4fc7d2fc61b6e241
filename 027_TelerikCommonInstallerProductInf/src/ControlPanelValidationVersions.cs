/*
 * Holds two version strings read from attributes of a ControlPanelValidationVersions root, and
 * parses each into a Version whenever its getter is called.
 */
using System;
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.ProductInfoService {

    [XmlRoot("ControlPanelValidationVersions")]
    public class ControlPanelValidationVersions {
        /// <summary>
        /// Parsed anew on each read; a missing attribute leaves the string null and makes this
        /// getter throw.
        /// </summary>
        public Version MinVersion {
            get {
                return new Version(this.MinVersionAsString);
            }
        }

        [XmlAttribute("MinVersion")]
        public string MinVersionAsString { get; set; }

        public Version LatestVersion {
            get {
                return new Version(this.LatestVersionAsString);
            }
        }

        [XmlAttribute("LatestVersion")]
        public string LatestVersionAsString { get; set; }
    }
}
