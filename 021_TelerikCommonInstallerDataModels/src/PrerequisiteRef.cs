/*
 * Names a prerequisite through a single Id attribute.
 */
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels
{
    public class PrerequisiteRef
    {
        [XmlAttribute("Id")]
        public string Id { get; set; }
    }
}
