using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.SystemWrappers.Registry;
using Telerik.CommonInstaller.SystemWrappers.Registry.Interfaces;

namespace Telerik.CommonInstaller.Application.Helpers
{
    internal class RegistryHelper
    {
        private static readonly IRegistryOperator registryOperator = new RegistryOperator();

        public static IList<string> GetValueNamesInHive(string keyPath, RegistryPlatform platform)
        {
            var registryKey = registryOperator.OpenRegistryKey(RegistryRoot.LocalMachine, platform, keyPath);
            if (registryKey == null)
            {
                return new List<string>();
            }

            return registryKey.GetValueNames();
        }
        
        public static string[] GetCombinedValueNames(string keyPath)
        {
            var combinedList = new List<string>();
            combinedList.AddRange(GetValueNamesInHive(keyPath, RegistryPlatform.Platform64Bit));
            combinedList.AddRange(GetValueNamesInHive(keyPath, RegistryPlatform.Platform32Bit));
            return combinedList.Distinct().ToArray();
        }
    }
}
