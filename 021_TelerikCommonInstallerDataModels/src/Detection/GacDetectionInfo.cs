/*
 * Detection condition holding an assembly's full name as plain text.
 */
namespace Telerik.CommonInstaller.DataModels.Detection
{
    public class GacDetectionInfo : DetectionInfoBase
    {
        public string AssemblyFullName { get; set; }
    }
}
