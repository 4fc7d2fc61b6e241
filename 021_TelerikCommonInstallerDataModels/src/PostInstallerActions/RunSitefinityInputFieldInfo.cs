/*
 * Extends InputFieldInfo with one string property, serialized as an XML attribute rather than a
 * child element.
 */
using System.Xml.Serialization;
using Telerik.CommonInstaller.DataModels.Installation;

namespace Telerik.CommonInstaller.DataModels.PostInstallerActions
{
    public class RunSitefinityInputFieldInfo : InputFieldInfo
    {
        [XmlAttribute]
        public string SitefinityParametersFormatString { get; set; }
    }
}
