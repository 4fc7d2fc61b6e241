/*
 * Wraps a single other detection. XML gives its id in DetectionRef, and Detection holds the
 * resolved object, which is filled in code because the serializer skips it.
 */
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels.Detection
{
    public class NotDetectionInfo : DetectionInfoBase
    {
        [XmlElement("DetectionRef", typeof(DetectionRef))]
        public DetectionRef DetectionRef { get; set; }

        [XmlIgnore]
        public DetectionInfoBase Detection { get; set; }
    }
}
