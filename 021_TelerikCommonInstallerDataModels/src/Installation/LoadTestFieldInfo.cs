/*
 * Input field with a database name, agent host and agent port. AgentPort is an int, so non-numeric
 * XML text fails deserialization and a missing attribute leaves it at 0.
 */
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels.Installation
{
    public class LoadTestFieldInfo : InputFieldInfo
    {
        [XmlAttribute]
        public string DatabaseName { get; set; }

        [XmlAttribute]
        public int AgentPort { get; set; }

        [XmlAttribute]
        public string AgentHost { get; set; }
    }
}
