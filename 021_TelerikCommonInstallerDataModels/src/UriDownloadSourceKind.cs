/*
 * Download source given by a single Uri attribute, kept as text.
 */
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels
{
    public class UriDownloadSourceKind : DownloadSourceKind
    {
        [XmlAttribute]
        public string Uri { get; set; }
    }
}
