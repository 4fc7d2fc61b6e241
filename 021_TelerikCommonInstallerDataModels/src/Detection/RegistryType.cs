/*
 * Registry hive and platform view choices shared by the registry-based detection conditions.
 */
namespace Telerik.CommonInstaller.DataModels.Detection
{
    public enum RegistryType
    {
        CurrentUser,
        LocalMachine
    }

    public enum RegistryPlatform
    {
        X86,
        X64
    }
}
