/*
 * Extension helpers read Windows version details: the service pack number is parsed from the
 * wrapper's ServicePack text, while the workstation check queries WMI's Win32_OperatingSystem
 * class directly and reports failure through a Try-style return instead of throwing.
 */
using System;
using System.Management;
using Telerik.CommonInstaller.SystemWrappers.OperatingSystem;

namespace Telerik.CommonInstaller.Detection.Helpers
{
    internal static class OperatingSystemExtensions
    {
        private const string ServicePackInfoPrefix = @"Service Pack ";
        
        public static int GetServicePackVersion(this IOperatingSystem os)
        {
            int servicePackVersion = 0;
            // Null, empty, unprefixed or non-numeric text yields 0. The substring starts one
            // character early, so "Service Pack 3" gives " 3", which TryParse accepts because
            // leading whitespace is allowed.
            if (string.IsNullOrEmpty(os.ServicePack) ||
                !os.ServicePack.StartsWith(ServicePackInfoPrefix) ||
                !Int32.TryParse(os.ServicePack.Substring(ServicePackInfoPrefix.Length - 1), out servicePackVersion))
            {
                return 0;
            }

            return servicePackVersion;
        }

        public static bool TryCheckIsWorkStation(this IOperatingSystem os, out bool isWorkStation)
        {
            try
            {
                using (var mc = new ManagementClass("Win32_OperatingSystem"))
                using (var moCollection = mc.GetInstances())
                {
                    using (var e = moCollection.GetEnumerator())
                    {
                        if (!e.MoveNext())
                        {
                            throw new InvalidOperationException("Failed to retrieve Win32_OperatingSystem instance.");
                        }
                        using (var mo = e.Current)
                        {
                            var productType = (uint)mo.Properties["ProductType"].Value;
                            // Only the first instance is read; ProductType 1 marks a workstation,
                            // and any other value counts as not one.
                            isWorkStation = productType == 1;
                            return true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, including an empty instance set, leaves both the flag and the
                // result false.
                isWorkStation = false;
                return false;
            }
        }
    }
}
