using System;
using Telerik.CommonInstaller.SystemWrappers.Registry;
using Telerik.CommonInstaller.SystemWrappers.Registry.Interfaces;

namespace Telerik.CommonInstaller.SystemWrappers.OperatingSystem
{
    /// <summary>
    /// The running operating system: version and service pack from the runtime, product name and
    /// build number from the Windows registry, or from the runtime where the registry lacks them.
    /// </summary>
    public class OperatingSystem : IOperatingSystem
    {
        private const string CurrentVersionRegistryKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";

        private readonly IRegistryKey currentVersionKey;

        public OperatingSystem(IRegistryOperator registryOperator)
        {
            this.currentVersionKey = registryOperator.OpenRegistryKey(RegistryRoot.LocalMachine, RegistryPlatform.Base, CurrentVersionRegistryKey);
        }

        public string Name
        {
            get { return this.currentVersionKey?.GetValue("ProductName") as string ?? Environment.OSVersion.Platform.ToString(); }
        }

        public string Architecture
        {
            get { return PlatformArchitectureHelper.Is64Bit ? "x64" : "x86"; }
        }

        public Version Version
        {
            get { return Environment.OSVersion.Version; }
        }

        public string ServicePack
        {
            get { return Environment.OSVersion.ServicePack; }
        }

        public string BuildNumber
        {
            get { return this.currentVersionKey?.GetValue("CurrentBuild") as string ?? this.Version.Build.ToString(); }
        }
    }
}
