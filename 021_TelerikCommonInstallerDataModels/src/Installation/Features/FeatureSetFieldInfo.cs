/*
 * Input field whose content is a FeatureSet element. That element lists top-level Feature entries,
 * and each entry may nest further features.
 */
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels.Installation.Features
{
    public class FeatureSetFieldInfo : InputFieldInfo
    {
        [XmlElement("FeatureSet")]
        public FeatureSetInfo FeatureSetInfo { get; set; }
    }

    public class FeatureSetInfo
    {
        [XmlElement("Feature")]
        public FeatureInfo[] FeatureInfos { get; set; }
    }
}
