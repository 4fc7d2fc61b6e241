/*
 * Adds two string properties to the inherited input-field data, which XmlSerializer reads and
 * writes as attributes of the field's element.
 */
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels.Installation
{
    public class CredentialFieldInfo : InputFieldInfo
    {
        [XmlAttribute]
        public string UsernameProperty { get; set; }
        [XmlAttribute]
        public string CredentialProperty { get; set; }
    }
}
