/*
 * Detection condition on a registry value: hive, key, value name and platform view, plus fields
 * for expected data and a minimum. All values are kept as strings.
 */
namespace Telerik.CommonInstaller.DataModels.Detection
{

    public class RegistryDetectionInfo : DetectionInfoBase
    {
        public RegistryType RegistryType { get; set; }

        public string RegistryKey { get; set; }

        public string RegistryValueName { get; set; }

        public string RegistryValueData { get; set; }

        public RegistryPlatform RegistryPlatform { get; set; }

        public string MinimalRegistryValueData { get; set; }

        public string SemanticMinimalRegistryValueName { get; set; }
    }
}
