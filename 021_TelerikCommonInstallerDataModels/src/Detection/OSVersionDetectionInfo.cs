/*
 * Detection condition on the operating system. Each criterion is read from XML as raw text and
 * exposed through typed, serializer-ignored properties that parse it again on every read. An
 * absent or empty string yields null, meaning that criterion is not set. Parsing uses bool.Parse,
 * int.Parse and System.Version, so bad text throws FormatException when the property is read, not
 * when the XML is loaded.
 */
using System;
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.DataModels.Detection
{
    public class OSVersionDetectionInfo : DetectionInfoBase
    {
        [XmlElement("MinimumVersion")]
        public string MinimumVersionString { get; set; }

        [XmlElement("MaximumVersion")]
        public string MaximumVersionString { get; set; }

        [XmlElement("MinimumSP")]
        public string MinimumSPString { get; set; }

        [XmlElement("WorkStation")]
        public string WorkStationString { get; set; }

        [XmlElement("Is64Bit")]
        public string Is64BitString { get; set; }

        [XmlIgnore]
        public bool? WorkStation
        {
            get
            {
                if (string.IsNullOrEmpty(WorkStationString))
                {
                    return null;
                }

                // bool.Parse accepts only "true" or "false" in any letter case; "1", "yes" or "0"
                // throw.
                return bool.Parse(WorkStationString);
            }
        }

        [XmlIgnore]
        public bool? Is64Bit
        {
            get
            {
                if (string.IsNullOrEmpty(Is64BitString))
                {
                    return null;
                }

                return bool.Parse(Is64BitString);
            }
        }

        [XmlIgnore]
        public int? MinimumSP
        {
            get
            {
                if (string.IsNullOrEmpty(MinimumSPString))
                {
                    return null;
                }

                // For example, "2" gives 2, while "SP2" throws FormatException.
                return int.Parse(MinimumSPString);
            }    
        }

        [XmlIgnore]
        public Version MaximumVersion
        {
            get
            {
                if (!string.IsNullOrEmpty(MaximumVersionString))
                {
                    // For example, "6.1" gives major 6, minor 1. The text needs two to four
                    // numeric parts, so "6" alone throws.
                    return new Version(MaximumVersionString);
                }

                return null;
            }    
        }

        [XmlIgnore]
        public Version MinimumVersion
        {
            get
            {
                if (!string.IsNullOrEmpty(MinimumVersionString))
                {
                    return new Version(MinimumVersionString);
                }

                return null;
            }    
        }
    }
}
