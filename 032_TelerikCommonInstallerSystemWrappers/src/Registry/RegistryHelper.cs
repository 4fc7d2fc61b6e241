/*
 * Maps the registry location of a detection model to the wrapper's root and view.
 */
using Telerik.CommonInstaller.DataModels.Detection;
using DetectionRegistryPlatform = Telerik.CommonInstaller.DataModels.Detection.RegistryPlatform;

namespace Telerik.CommonInstaller.SystemWrappers.Registry
{
    /// <summary>
    /// Turns the registry location of a detection description into the wrapper's terms.
    /// </summary>
    public static class RegistryHelper
    {
        public static RegistryRoot ConvertToRegistryRoot(RegistryType registryType)
        {
            // Every registry type other than LocalMachine becomes CurrentUser.
            return registryType == RegistryType.LocalMachine ? RegistryRoot.LocalMachine : RegistryRoot.CurrentUser;
        }

        public static RegistryPlatform ConvertToRegistryPlatform(DetectionRegistryPlatform registryPlatform)
        {
            // Only X64 maps to the 64-bit view and every other value reads the 32-bit view, so
            // this conversion never yields Both, Base or Default.
            return registryPlatform == DetectionRegistryPlatform.X64 ? RegistryPlatform.Platform64Bit : RegistryPlatform.Platform32Bit;
        }
    }
}
