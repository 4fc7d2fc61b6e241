/*
 * Feature definition with an id, display names, an integer sort order and preselect text. Its
 * required and preselect conditions are DetectionRef child elements, whereas FeatureInfo takes
 * them as id attributes. The ShouldPreselect attribute stays raw text here, with no typed view,
 * and a non-numeric Order makes deserialization fail.
 */
using System.Xml.Serialization;
using Telerik.CommonInstaller.DataModels.Detection;

namespace Telerik.CommonInstaller.DataModels.Installation.Features
{
    public class GlobalFeatureInfo
    {
        public GlobalFeatureInfo()
        {
        }

        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string DisplayName { get; set; }

        [XmlAttribute]
        public string AggregatedDisplayName { get; set; }

        [XmlAttribute]
        public int Order { get; set; }

        [XmlAttribute("ShouldPreselect")]
        public string ShouldPreselectString { get; set; }

        [XmlElement("RequiredCondition")]
        public DetectionRef RequiredConditionRef { get; set; }

        [XmlElement("PreselectCondition")]
        public DetectionRef PreselectConditionRef { get; set; }
    }
}
