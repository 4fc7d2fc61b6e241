/*
 * XML reference to additional software, holding only the id read from the element's Id attribute.
 */
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels
{
    public class AdditionalSoftwareRef
    {
        [XmlAttribute("Id")]
        public string Id
        {
            get;
            set;
        }
    }
}
