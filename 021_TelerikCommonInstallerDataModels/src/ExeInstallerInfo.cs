/*
 * Installer description for an executable, adding command-line arguments, a Windows Installer
 * flag, log file paths and a detection reference. The inherited DetectionInfo is not serialized.
 * It returns the private field, which stays null until SetDetectionInfo is called.
 */
using System.Xml.Serialization;
using Telerik.CommonInstaller.DataModels.Detection;
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.DataModels
{
    public class ExeInstallerInfo : InstallerInfo, IExeInstallerInfo
    {
        private DetectionInfoBase detectionInfo;

        public DetectionRef DetectionRef
        {
            get;
            set;
        }

        public string CommandLineArguments
        {
            get;
            set;
        }

        public bool IsWindowsInstallerBased
        {
            get;
            set;
        }

        /// <summary>
        /// Serialized as a LogFileLocations element with one Path child per entry.
        /// </summary>
        [XmlArray("LogFileLocations")]
        [XmlArrayItem("Path")]
        public string[] LogFileLocations
        {
            get;
            set;
        }

        [XmlIgnore]
        public override DetectionInfoBase DetectionInfo
        {
            get { return this.detectionInfo; }
        }

        /// <summary>
        /// This is the only way to set the value that DetectionInfo returns; each call replaces any
        /// earlier value.
        /// </summary>
        public void SetDetectionInfo(DetectionInfoBase detectionInfo)
        {
            this.detectionInfo = detectionInfo;
        }
    }
}
