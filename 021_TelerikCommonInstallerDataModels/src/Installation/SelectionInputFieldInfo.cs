/*
 * Input field carrying the name of a selection property as plain text.
 */
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels.Installation
{
    public class SelectionInputFieldInfo : InputFieldInfo
    {
        [XmlAttribute]
        public string SelectionProperty { get; set; }
    }
}
