/*
 * A thin adapter that passes reads and writes straight to a Win32 RegistryKey and never disposes
 * it. SetValue works only on a key opened writable, as CreateRegistryKey opens it; keys from
 * OpenRegistryKey are read-only.
 */
using System.Collections.Generic;
using Microsoft.Win32;
using Telerik.CommonInstaller.SystemWrappers.Registry.Interfaces;

namespace Telerik.CommonInstaller.SystemWrappers.Registry
{
    internal class RegistryKeyWrapper : IRegistryKey
    {
        private readonly RegistryKey registryKey;

        public RegistryKeyWrapper(RegistryKey registryKey)
        {
            this.registryKey = registryKey;
        }

        public object GetValue(string name)
        {
            return this.registryKey.GetValue(name);
        }

        public IList<string> GetValueNames()
        {
            // The string array returned by the key serves as the IList.
            return this.registryKey.GetValueNames();
        }

        public void SetValue(string name, object value)
        {
            this.registryKey.SetValue(name, value);
        }
    }
}
