using System.Xml.Serialization;
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.DataModels
{
    public class InstallPackage : IInstallPackage
    {
        /// <summary>
        /// The installer package id, ex. SP1
        /// </summary>
        [XmlAttribute]
        public string Id { get; set; }

        [XmlElement("FileSource", typeof(FileSourceInfo))]
        [XmlElement("DownloadInfo", typeof(DownloadSourceInfo))]
        public SourceInfoBase SourceInfo { get; set; }

        [XmlAttribute]
        public string InstallerRef { get; set; }

        /// <summary>
        /// InstallPackage does not derive from ObjectBase and thus instances of
        /// this type do not invoke <see cref="ObjectBase.OnDeserialized"/> after deserialization.        
        /// </summary>
        [XmlIgnore]
        public IInstallerInfo Installer { get; set; }
    }
}
