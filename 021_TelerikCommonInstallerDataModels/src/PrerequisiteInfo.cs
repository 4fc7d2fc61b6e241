/*
 * A prerequisite read from XML, with an installer id and a condition id given as attributes. The
 * resolved InstallPackage and PrerequisiteCondition are assigned in code because the serializer
 * skips them.
 */
using System.Xml.Serialization;
using Telerik.CommonInstaller.DataModels.Detection;
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.DataModels
{
    public class PrerequisiteInfo : IPrerequisiteInfo
    {
        public PrerequisiteInfo()
        {
            // Critical defaults to true, so a prerequisite is critical unless the XML says
            // Critical="false". The serializer runs this constructor before applying attributes.
            Critical = true;
        }

        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public bool Critical { get; set; }

        [XmlAttribute("Installer")]
        public string InstallerId { get; set; }

        [XmlAttribute("PrerequisiteCondition")]
        public string PrerequisiteConditionId { get; set; }

        [XmlIgnore]
        public IInstallPackage InstallPackage { get; set; }

        [XmlIgnore]
        public DetectionInfoBase PrerequisiteCondition { get; set; }
    }
}
