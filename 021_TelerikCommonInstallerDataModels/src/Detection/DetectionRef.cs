/*
 * Names a detection condition by its Id attribute, as used in And, Or and Not lists.
 */
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels.Detection
{
    public class DetectionRef
    {
        [XmlAttribute]
        public string Id { get; set; }
    }
}
