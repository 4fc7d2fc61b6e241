/*
 * Reads an application's install folder from the InstallDir value under a fixed key in the machine
 * registry, then starts the executable found at a relative path under that folder.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;

namespace Telerik.CommonInstaller.InstallerUIBase.Helpers
{
    public class TestStudioLauncher
    {
        private const string TestStudioKeyPath = @"Software\Telerik\TestStudio\InstallerProperties";

        private const string TestStudioRelativePath = @"Bin\Telerik.TestStudio.exe";

        /// <summary>
        /// Virtual, so a subclass can replace it; throws InvalidOperationException when the
        /// registry key is absent.
        /// </summary>
        public virtual void Launch()
        {
            string installDir = null;

            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(TestStudioKeyPath))
            {
                if (key == null)
                {
                    throw new InvalidOperationException("TestStudio is not installed.");
                }

                installDir = key.GetValue("InstallDir").ToString();
            }

            // The process starts only after the registry key has been disposed, using the folder
            // copied out beforehand.
            Process.Start(Path.Combine(installDir, TestStudioRelativePath));
        }
    }
}
