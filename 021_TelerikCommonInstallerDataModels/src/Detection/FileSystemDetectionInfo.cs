/*
 * Detection condition for a file path, with an optional minimum version kept as unparsed text.
 */
namespace Telerik.CommonInstaller.DataModels.Detection
{
    public class FileSystemDetectionInfo : DetectionInfoBase
    {
        public string FilePath { get; set; }

        public string MinimumVersion { get; set; }
    }
}
