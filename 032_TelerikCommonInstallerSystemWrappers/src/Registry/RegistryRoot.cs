/*
 * Registry hives that can serve as roots. Each value equals its RegistryHive so it casts directly,
 * and the short names alias the long ones.
 */
using Microsoft.Win32;

namespace Telerik.CommonInstaller.SystemWrappers.Registry
{
    public enum RegistryRoot
    {
        HKEY_CLASSES_ROOT = RegistryHive.ClassesRoot,
        HKEY_CURRENT_USER = RegistryHive.CurrentUser,
        HKEY_LOCAL_MACHINE = RegistryHive.LocalMachine,
        CurrentUser = HKEY_CURRENT_USER,
        LocalMachine = HKEY_LOCAL_MACHINE
    }
}
