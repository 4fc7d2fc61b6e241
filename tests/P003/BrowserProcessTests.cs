using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P003
{
    public class BrowserProcessTests
    {
        // The program as README starts it: mono with the exe beside this test's own assembly.
        private static int Run(string arguments)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Telerik.CommonInstaller.BrowserProcess.exe");
            var startInfo = new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments) { UseShellExecute = false };
            // A PATH with no program that opens URLs: this machine cannot open any.
            startInfo.EnvironmentVariables["PATH"] = Path.GetTempPath();
            using (var process = Process.Start(startInfo))
            {
                Assert.True(process.WaitForExit(60000));
                return process.ExitCode;
            }
        }

        [Fact]
        public void ExitsWithMissingArgumentsWithoutAUrl()
        {
            Assert.Equal(8, Run(""));
        }

        [Fact]
        public void ExitsWithWin32ExceptionWhenTheUrlCannotBeOpened()
        {
            Assert.Equal(1, Run("http://localhost:1/sign-in"));
        }
    }
}
