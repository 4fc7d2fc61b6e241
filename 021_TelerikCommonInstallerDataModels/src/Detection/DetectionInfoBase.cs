/*
 * Abstract base shared by the detection condition types. Id is the value that DetectionRef
 * elements name, and Name and ShortName are virtual so subclasses may override them.
 */
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels.Detection
{
    public abstract class DetectionInfoBase
    {
        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public virtual string Name { get; set; }

        [XmlAttribute]
        public virtual string ShortName { get; set; }
    }
}
