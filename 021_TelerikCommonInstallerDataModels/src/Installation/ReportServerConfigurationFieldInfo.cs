/*
 * Input field holding two property names as text, one for service mode and one for app pool mode.
 */
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels.Installation
{
    public class ReportServerConfigurationFieldInfo : InputFieldInfo
    {
        [XmlAttribute]
        public string ServiceModeProperty { get; set; }

        [XmlAttribute]
        public string AppPoolModeProperty { get; set; }
    }
}
