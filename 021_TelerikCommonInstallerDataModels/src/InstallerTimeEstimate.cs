using System.Collections.Generic;
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels
{
    public class InstallerTimeEstimate
    {
        [XmlAttribute]
        public string Id { get; set; }

        /// <summary>
        /// Update on one percent progress every <see cref="PartialEstimate"/> * file size.
        /// This tells the download manager when to update the progress.
        /// PartialEstimate could be between 1 and 10,000
        /// 0.01% updates - 1
        /// 1% updates - 100
        /// </summary>
        [XmlAttribute]
        public int PartialEstimate { get; set; }

        [XmlElement("FeatureTimeEstimate")]
        public List<FeatureTimeEstimate> FeatureTimeEstimates { get; set; }
    }
}
