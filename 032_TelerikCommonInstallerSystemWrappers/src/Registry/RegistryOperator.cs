/*
 * Opens and creates registry keys, choosing which 32-bit or 64-bit views to use from
 * RegistryPlatform. Opening tries each view in order and returns the first key found. An access
 * error is skipped, or rethrown as RegistryAccessDeniedException when asked. Creating uses only
 * the first view in the list.
 */
using System;
using System.Security;
using Microsoft.Win32;
using Telerik.CommonInstaller.SystemWrappers.Registry.Interfaces;
using Telerik.IO.Registry;

namespace Telerik.CommonInstaller.SystemWrappers.Registry
{
    public class RegistryOperator : IRegistryOperator
    {
        private const string AccessDeniedFormatString = "Access to registry key {0}\\{1} is denied.";

        public IRegistryKey OpenRegistryKey(RegistryRoot root, RegistryPlatform platform, string subKey, bool exceptionIfNoAccess = false)
        {
            foreach (RegistryView view in GetViews(platform))
            {
                try
                {
                    // The cast to RegistryHive holds because each RegistryRoot member is defined
                    // from a RegistryHive value.
                    RegistryKey key = RegistryKey.OpenBaseKey((RegistryHive)root, view).OpenSubKey(subKey);
                    if (key != null)
                    {
                        return new RegistryKeyWrapper(key);
                    }
                }
                catch (Exception e) when (e is SecurityException || e is UnauthorizedAccessException)
                {
                    // Without the flag, a view that cannot be read is treated like a missing key.
                    // With Both, a denied 64-bit key therefore still lets the 32-bit view be
                    // tried, and null comes back only after every view fails.
                    if (exceptionIfNoAccess)
                    {
                        throw new RegistryAccessDeniedException(string.Format(AccessDeniedFormatString, root, subKey), e);
                    }
                }
            }

            return null;
        }

        public IRegistryKey CreateRegistryKey(RegistryRoot root, RegistryPlatform platform, string subKey)
        {
            // With Both, the key is created in the 64-bit view only.
            RegistryKey key = RegistryKey.OpenBaseKey((RegistryHive)root, GetViews(platform)[0]).CreateSubKey(subKey);
            return new RegistryKeyWrapper(key);
        }

        private static RegistryView[] GetViews(RegistryPlatform platform)
        {
            switch (platform)
            {
                case RegistryPlatform.Platform32Bit:
                    return new[] { RegistryView.Registry32 };
                case RegistryPlatform.Base:
                case RegistryPlatform.Platform64Bit:
                    // On a 32-bit system the 64-bit view is its only view.
                    return new[] { RegistryView.Registry64 };
                case RegistryPlatform.Both:
                    return new[] { RegistryView.Registry64, RegistryView.Registry32 };
                default:
                    return new[] { RegistryView.Default };
            }
        }
    }
}
