using System.Collections.Generic;

namespace Telerik.CommonInstaller.SystemWrappers.Registry.Interfaces
{
    public interface IRegistryKey
    {
        /// <summary>
        /// Gives the value's data, or null when there is no such value; a null name reads the key's
        /// default value.
        /// </summary>
        object GetValue(string name);

        IList<string> GetValueNames();

        void SetValue(string name, object value);
    }
}
