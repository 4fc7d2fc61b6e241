/*
 * Lists SQL Server instances on the local machine from the registry and formats them as server
 * names of the form (local) or (local)\name. Instance names are the value names under the Instance
 * Names\SQL key. Each value's data is an instance id, whose Setup key holds the Version. The
 * version-filtered overload queries both the 32-bit and the 64-bit registry views and merges the
 * results without duplicates.
 */
namespace Telerik.CommonInstaller.Application.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telerik.CommonInstaller.SystemWrappers.Registry;
    using Telerik.CommonInstaller.SystemWrappers.Registry.Interfaces;
    using Telerik.CommonInstaller.SystemWrappers.Registry.Win32;

    public static class SqlServerInstanceLister
    {
        public const string LocalMachineName = "(local)";
        public const string SqlServerInstanceNameFormatString = "{0}\\{1}";
        private const string InstancesRegistryKey = @"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL";
        private const string InstanceSpecificRegistryKey = @"SOFTWARE\Microsoft\Microsoft SQL Server\{0}\Setup";
        private static readonly IRegistryOperator RegistryOperator = new Win32RegistryOperator();

        public static IList<string> GetLocalInstances(bool formatInstanceNames = true)
        {
            // Names are read through RegistryHelper rather than RegistryOperator; with formatting
            // off they are returned as stored, including the default instance's name.
            var localInstances = RegistryHelper.GetCombinedValueNames(InstancesRegistryKey);

            if (formatInstanceNames)
            {
                return localInstances.Select(i => FormatInstanceName(i)).ToArray();
            }

            return localInstances;
        }

        /// <summary>
        /// Maps the default instance, stored under an empty name or MSSQLSERVER in any letter case,
        /// to (local); any other name becomes (local)\name, so SQLEXPRESS gives (local)\SQLEXPRESS.
        /// </summary>
        public static string FormatInstanceName(string instanceName)
        {
            string serverName = null;
            
            //The default installation uses blank instance name in the registry
            if (string.IsNullOrEmpty(instanceName) || instanceName.Equals("MSSQLSERVER", StringComparison.OrdinalIgnoreCase))
            {
                serverName = LocalMachineName;
            }
            else
            {
                serverName = string.Format(SqlServerInstanceNameFormatString, LocalMachineName, instanceName);
            }

            return serverName;
        }

        public static IList<string> GetLocalInstances(Version minimumVersion)
        {
            List<string> instances = new List<string>();

            instances.AddRange(GetLocalInstances(RegistryPlatform.Platform32Bit, minimumVersion));
            instances.AddRange(GetLocalInstances(RegistryPlatform.Platform64Bit, minimumVersion));

            // Distinct keeps an instance that both registry views report only once.
            return instances.Distinct().ToList();
        }

        public static IList<string> GetLocalInstances(RegistryPlatform platform, Version minimumVersion)
        {
            IList<string> instances = new List<string>();

            IRegistryKey instancesRegistryKey = RegistryOperator.OpenRegistryKey(RegistryRoot.LocalMachine, platform, InstancesRegistryKey, false);

            // A view without the instances key contributes no instances.
            if (instancesRegistryKey == null)
            {
                return instances;
            }

            // The names come from the unformatted list, and each name's data in this view's key is
            // the instance id used to look up its version.
            foreach (var instanceName in GetLocalInstances(false))
            {
                var currentInstanceVersion = GetInstanceVersion(platform, instancesRegistryKey.GetValue(instanceName) as string);

                // Instances with no readable version, or one below the minimum, are skipped; with
                // a minimum of 11.0, an instance reporting 10.50.1600.1 is dropped.
                if (currentInstanceVersion == null || currentInstanceVersion < minimumVersion)
                {
                    continue;
                }

                // Gives the same result as FormatInstanceName for both branches.
                if (string.IsNullOrEmpty(instanceName) || instanceName.Equals("MSSQLSERVER", StringComparison.OrdinalIgnoreCase))
                {
                    instances.Add(LocalMachineName);
                }
                else
                {
                    instances.Add(FormatInstanceName(instanceName));
                }
            }

            return instances;
        }

        public static Version GetInstanceVersion(string instanceId)
        {
            // The public overload always reads the 64-bit view.
            return GetInstanceVersion(RegistryPlatform.Platform64Bit, instanceId);
        }

        private static Version GetInstanceVersion(RegistryPlatform platform, string instanceId)
        {
            var registryKey = RegistryOperator.OpenRegistryKey(RegistryRoot.LocalMachine, platform, string.Format(InstanceSpecificRegistryKey, instanceId), false);

            if (registryKey == null)
            {
                return null;
            }

            var version = registryKey.GetValue("Version") as string;

            if (string.IsNullOrEmpty(version))
            {
                return null;
            }

            // Throws if the stored text is not a valid version string.
            return new Version(version);
        }
    }
}
