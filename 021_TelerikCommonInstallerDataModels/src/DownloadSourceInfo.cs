/*
 * Source description for a downloaded package: the source kind comes from a Source element, and
 * the target file name and size come from attributes.
 */
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels
{
    public class DownloadSourceInfo : SourceInfoBase
    {
        private double fileSizeMB;

        /// <summary>
        /// Only the UriDownloadSourceKind subtype is mapped to the Source element.
        /// </summary>
        [XmlElement("Source", typeof(UriDownloadSourceKind))]
        public DownloadSourceKind Kind
        {
            get;
            set;
        }

        [XmlAttribute("FileName")]
        public string TargetFileName
        {
            get;
            set;
        }

        [XmlAttribute("FileSize")]
        public double FileSizeMB
        {
            get
            {
                return fileSizeMB;
            }
            set
            {
                fileSizeMB = value;
                // The inherited byte requirement is kept in step with the size and truncated
                // toward zero; for example, 2.5 MB becomes 2,621,440 bytes.
                RequiredSpaceInBytes = (long)(fileSizeMB * 1024 * 1024);
            }
        }
    }
}
