/*
 * Detection condition grouped from other detections. XML supplies their ids as DetectionRef
 * elements, and the resolved DetectionList is filled in code because the serializer skips it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels.Detection
{
    public class OrListDetectionInfo : DetectionInfoBase
    {
        [XmlElement("DetectionRef", typeof(DetectionRef))]
        public List<DetectionRef> DetectionRefList { get; set; }

        [XmlIgnore]
        public IList<DetectionInfoBase> DetectionList { get; set; }
    }
}
