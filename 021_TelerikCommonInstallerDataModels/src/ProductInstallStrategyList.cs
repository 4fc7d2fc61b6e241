/*
 * Maps the ProductInstallStrategies XML root, where each ProductInstallStrategy child element
 * becomes one InstallStrategy, with no wrapper element.
 */
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels
{
    [XmlRoot("ProductInstallStrategies")]
    public class ProductInstallStrategyList
    {
        [XmlElement("ProductInstallStrategy")]
        public InstallStrategy[] ProductInstallStrategies { get; set; }
    }
}
