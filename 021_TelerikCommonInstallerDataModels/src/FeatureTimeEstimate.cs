/*
 * Pairs a feature id with an integer estimate, both stored as XML attributes.
 */
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels
{
    public class FeatureTimeEstimate
    {
        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public int Estimate { get; set; }
    }
}
