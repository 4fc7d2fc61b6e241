namespace Telerik.CommonInstaller.SystemWrappers.Registry.Interfaces
{
    public interface IRegistryOperator
    {
        /// <summary>
        /// Opens the key for reading; gives null when it is missing, and also when it cannot be read
        /// unless <paramref name="exceptionIfNoAccess"/> asks for a RegistryAccessDeniedException.
        /// </summary>
        IRegistryKey OpenRegistryKey(RegistryRoot root, RegistryPlatform platform, string subKey, bool exceptionIfNoAccess = false);

        /// <summary>
        /// Opens the key for writing, creating it when it is missing.
        /// </summary>
        IRegistryKey CreateRegistryKey(RegistryRoot root, RegistryPlatform platform, string subKey);
    }
}
