/*
 * Reads a ValidationVersion element's MinVersion attribute as text and parses it into a
 * System.Version on each access, throwing if the text is null or malformed.
 */
namespace Telerik.CommonInstaller.DataModels
{
    using System;
    using System.Xml.Serialization;

    [XmlRoot("ValidationVersion")]
    public class WebInstallerValidationVersion
    {
        public Version MinVersion
        {
            get
            {
                return new Version(this.MinVersionAsString);
            }
        }

        [XmlAttribute("MinVersion")]
        public string MinVersionAsString { get; set; }
    }
}
