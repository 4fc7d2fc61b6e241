/*
 * Lists the value names under a HKEY_LOCAL_MACHINE subkey by calling the Win32 registry API
 * directly, which lets the caller pick the 64-bit or 32-bit registry view through the access mask.
 * GetValueNamesInHive opens the key, enumerates names by index until the API reports no more
 * items, and closes the handle. GetCombinedValueNames reads both views and merges the names.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Telerik.CommonInstaller.Application.Helpers
{
    internal class RegistryHelper
    {
        /// <summary>
        /// The WOW64 flags select the registry view and are OR-ed with KEY_READ into the access
        /// mask. The two error codes steer the enumeration loop.
        /// </summary>
        private const Int32 KEY_WOW64_64KEY = 0x0100;
        private const Int32 KEY_WOW64_32KEY = 0x0200;
        private const Int32 KEY_READ = 0x00020019;
        private const Int32 ERROR_MORE_DATA = 234;
        private const Int32 ERROR_NO_MORE_ITEMS = 259;

        [DllImport("advapi32.dll")]
        private static extern Int32 RegOpenKeyEx(
            RegistryHive hKey,
            [MarshalAs(UnmanagedType.VBByRefStr)]
            ref String subKey,
            Int32 options,
            Int32 sam,
            out IntPtr phkResult);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern uint RegEnumValue(IntPtr hKey, uint dwIndex, StringBuilder lpValueName, ref int lpcValueName, IntPtr lpReserved, IntPtr lpType, IntPtr lpData, IntPtr lpcbData);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern int RegCloseKey(IntPtr hKey);

        /// <summary>
        /// If the key cannot be opened, an empty list is returned rather than an exception, so a
        /// missing key looks the same as a key with no values.
        /// </summary>
        public static IList<string> GetValueNamesInHive(string keyPath, int samflag)
        {
            List<String> registryValues = new List<String>();

            IntPtr hKey;
            int retValueOpenKey = RegOpenKeyEx(RegistryHive.LocalMachine, ref keyPath,
                                 0, samflag, out hKey);
            if (retValueOpenKey != 0)
            {
                return registryValues;
            }

            uint dwIndex = 0;
            // The buffer starts at the StringBuilder default capacity of 16 characters and grows
            // only when the API reports that a name does not fit.
            StringBuilder sb = new StringBuilder();
            uint retValueEnum = 0;
            // Any return code other than success or ERROR_MORE_DATA, not only ERROR_NO_MORE_ITEMS,
            // also ends the loop.
            while (retValueEnum == 0 || retValueEnum == ERROR_MORE_DATA)
            {
                Int32 cValue = sb.Capacity;
                retValueEnum = RegEnumValue(hKey, dwIndex, sb, ref cValue, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);

                switch (retValueEnum)
                {
                    case 0:
                        // The index advances only on success, so after a buffer resize the same
                        // value is fetched again.
                        dwIndex++;
                        registryValues.Add(sb.ToString());
                        break;
                    case ERROR_MORE_DATA:
                        // The buffer is doubled and set as the new capacity, and the same index is
                        // retried until the name fits.
                        cValue *= 2;
                        sb.Capacity = cValue;
                        break;
                    case ERROR_NO_MORE_ITEMS:
                        break;
                }

                if (retValueEnum == ERROR_NO_MORE_ITEMS)
                {
                    break;
                }
            }

            RegCloseKey(hKey);
            return registryValues;
        }
        
        /// <summary>
        /// Names present in both views collapse to one. Comparison is ordinal and case-sensitive,
        /// so names that differ only in case are both kept.
        /// </summary>
        public static string[] GetCombinedValueNames(string keyPath)
        {
            var combinedList = new List<string>();
            combinedList.AddRange(GetValueNamesInHive(keyPath, (int)(KEY_WOW64_64KEY | KEY_READ)));
            combinedList.AddRange(GetValueNamesInHive(keyPath, (int)(KEY_WOW64_32KEY | KEY_READ)));
            return combinedList.Distinct().ToArray();
        }
    }
}
