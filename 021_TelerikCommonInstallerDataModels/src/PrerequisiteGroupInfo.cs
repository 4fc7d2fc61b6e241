/*
 * Named group that lists prerequisite ids as repeated PrerequisiteRef elements, whose text is kept
 * as plain strings.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels
{
    public class PrerequisiteGroupInfo
    {
        [XmlAttribute]
        public string Id { get; set; }

        [XmlElement("PrerequisiteRef")]
        public List<string> Prerequisites { get; set; }
    }
}
