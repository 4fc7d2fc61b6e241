/*
 * Describes a registry value (hive, key, value name and platform view) together with a file name,
 * a relative directory path and a search depth.
 */
using Telerik.CommonInstaller.DataModels.Detection;

namespace Telerik.CommonInstaller.DataModels.Detection
{
    public class RegistryBasedFileSystemDetectionInfo : DetectionInfoBase
    {
        public RegistryBasedFileSystemDetectionInfo()
        {
            // Defaults to empty rather than null when the value is never set. SearchDepth, by
            // contrast, is left at 0.
            RelativeDirectoryPath = string.Empty;
        }

        public RegistryType RegistryType { get; set; }

        public string RegistryKey { get; set; }

        public string RegistryValueName { get; set; }

        public RegistryPlatform RegistryPlatform { get; set; }

        public string RelativeDirectoryPath { get; set; }

        public string FileName { get; set; }

        public int SearchDepth { get; set; }
    }
}
