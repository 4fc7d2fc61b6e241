/*
 * Extends the base input-field description with five string XML attributes, each named after its
 * property because no attribute name is given.
 */
namespace Telerik.CommonInstaller.DataModels.Installation
{
    using System.Xml.Serialization;

    public class TeamPulseInputFieldInfo : InputFieldInfo
    {
        /// <summary>
        /// The values stay as raw strings, and nothing here checks or resolves them.
        /// </summary>
        [XmlAttribute]
        public string ApplicationAccountProperty { get; set; }

        [XmlAttribute]
        public string ApplicationAccountPasswordProperty { get; set; }

        [XmlAttribute]
        public string SqlUsernameProperty { get; set; }

        [XmlAttribute]
        public string SqlPasswordProperty { get; set; }

        [XmlAttribute]
        public string SqlInstanceProperty { get; set; }
    }
}
