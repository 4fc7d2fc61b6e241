/*
 * Maps an XML element's MinVersion and LatestVersion attributes to strings and exposes each one as
 * a parsed System.Version.
 */
namespace Telerik.CommonInstaller.DataModels
{
    using System;
    using System.Xml.Serialization;

    [XmlRoot("ControlPanelValidationVersions")]
    public class ControlPanelValidationVersions
    {
        public Version MinVersion
        {
            get
            {
                // This parses on each read, so "1.2.3" gives Major 1, Minor 2, Build 3, and a null
                // or malformed string makes the Version constructor throw.
                return new Version(this.MinVersionAsString);
            }
        }

        [XmlAttribute("MinVersion")]
        public string MinVersionAsString { get; set; }

        public Version LatestVersion
        {
            get
            {
                return new Version(this.LatestVersionAsString);
            }
        }

        [XmlAttribute("LatestVersion")]
        public string LatestVersionAsString { get; set; }
    }
}
