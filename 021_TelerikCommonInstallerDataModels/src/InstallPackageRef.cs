using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels
{
    /// <summary>
    /// Defines an installer package of a specified product and version.
    /// </summary>
    public class InstallPackageRef
    {
        /// <summary>
        /// The installer package id, ex. SP1
        /// </summary>
        [XmlAttribute]
        public string Id { get; set; }
    }
}
