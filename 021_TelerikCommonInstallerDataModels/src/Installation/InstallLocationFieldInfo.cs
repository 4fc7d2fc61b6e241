/*
 * Input field for the install location, carrying the name of a target property. The empty
 * constructor leaves TargetProperty null.
 */
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels.Installation
{
    public class InstallLocationFieldInfo : InputFieldInfo
    {
        public InstallLocationFieldInfo()
        {
        }

        [XmlAttribute]
        public string TargetProperty { get; set; }
    }
}
