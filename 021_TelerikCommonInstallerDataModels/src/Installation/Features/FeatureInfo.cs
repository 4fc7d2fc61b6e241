/*
 * One node in a feature tree read from XML, with child Feature elements nested recursively in
 * FeatureInfos. Conditions arrive as string ids, and the matching RequiredCondition and
 * PreselectCondition objects are assigned in code because the serializer ignores them. Condition
 * and ShouldPreselect parse their raw text again on every read.
 */
using System.Xml.Serialization;
using Telerik.CommonInstaller.DataModels.Detection;

namespace Telerik.CommonInstaller.DataModels.Installation.Features
{
    public class FeatureInfo
    {
        [XmlAttribute("FeatureId")]
        public string Id { get; set; }

        [XmlAttribute]
        public string GlobalFeatureId { get; set; }

        [XmlAttribute("Condition")]
        public string ConditionAsString { get; set; }

        [XmlAttribute]
        public bool IsOptional { get; set; }

        [XmlElement("Feature")]
        public FeatureInfo[] FeatureInfos { get; set; }

        [XmlAttribute("RequiredCondition")]
        public string RequiredConditionId { get; set; }

        [XmlAttribute("PreselectCondition")]
        public string PreselectConditionId { get; set; }

        [XmlAttribute("ShouldPreselect")]
        public string ShouldPreselectString { get; set; }

        [XmlIgnore]
        public DetectionInfoBase RequiredCondition { get; set; }

        [XmlIgnore]
        public DetectionInfoBase PreselectCondition { get; set; }

        [XmlIgnore]
        public IFeatureConditionInfoRef Condition
        {
            get
            {
                // Matching is exact and case-sensitive, so "childselected" falls to the default
                // and throws. Null and empty both mean no condition.
                switch (ConditionAsString)
                {
                    case "":
                    case null:
                        return null;
                    case "ChildSelected":
                        // Each read returns a new instance, so a caller must test its type rather
                        // than compare references.
                        return new ChildSelectedFeatureConditionRef();
                    case "ParentSelected":
                        return new ParentSelectedFeatureConditionRef();
                    default:
                        throw new System.InvalidOperationException("Unexpected feature condition");
                }
            }
        }

        [XmlIgnore]
        public bool? ShouldPreselect
        {
            get
            {
                if (string.IsNullOrEmpty(ShouldPreselectString))
                {
                    return null;
                }

                // Only "true" or "false", in any letter case, parse; any other text throws
                // FormatException.
                return bool.Parse(ShouldPreselectString);
            }
        }
    }
}
