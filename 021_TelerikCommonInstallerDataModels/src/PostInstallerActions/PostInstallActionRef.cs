/*
 * Refers to a post-install action by an integer Id attribute.
 */
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels.PostInstallerActions
{
    public class PostInstallActionRef
    {
        [XmlAttribute]
        public int Id { get; set; }
    }
}
