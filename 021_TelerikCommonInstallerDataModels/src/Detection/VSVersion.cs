/*
 * VS releases. XmlEnum maps each member to its year, so the XML holds "2019", not "VS2019".
 */
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels.Detection
{
    public enum VSVersion
    {
        [XmlEnum("2017")]
        VS2017,
        [XmlEnum("2019")]
        VS2019,
        [XmlEnum("2022")]
        VS2022
    }
}
