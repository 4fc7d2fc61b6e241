/*
 * Reports whether the operating system, not the current process, is 64-bit.
 */
using System;

namespace Telerik.CommonInstaller.SystemWrappers.OperatingSystem
{
    public static class PlatformArchitectureHelper
    {
        public static bool Is64Bit
        {
            get { return Environment.Is64BitOperatingSystem; }
        }
    }
}
