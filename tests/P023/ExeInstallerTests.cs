/*
 * Runs generated shell scripts through ExeInstaller and checks the reported result type, exit code
 * and merged log. WriteScript gives each script its own temporary folder and makes it executable.
 * The failing script writes a log file, whose path the installer then collects into one merged
 * log.
 */
using System;
using System.Diagnostics;
using System.IO;
using Telerik.CommonInstaller.Installation.Exe;
using Telerik.CommonInstaller.Installation.Helpers;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P023
{
    public class ExeInstallerTests
    {
        // Exit code 3010 (restart required) can't be had here: a Linux process exits with 0-255.
        [Fact]
        public void ExecutableRunsAndItsExitCodeIsReported()
        {
            var setup = WriteScript("setup", "exit 0");

            var result = new ExeInstaller(new AnsweringDialogHandler(InstallerMessageResult.OK)).Install(setup, string.Empty);

            Assert.Equal(ExeInstallerResultType.Success, result.Type);
            Assert.Equal(0, result.ExitCode);
            // A successful run with no log files listed yields an empty log path.
            Assert.Equal(string.Empty, result.OperationLogPath);
        }

        [Fact]
        public void FailedExecutableGetsItsLogsMergedIntoOneLog()
        {
            // The script writes its first argument into setup.log in the folder given as its
            // second argument, then exits with 5.
            var folder = Path.GetDirectoryName(WriteScript("failing_setup", "echo \"setup failed: $1\" > \"$2/setup.log\"; exit 5"));
            // This is set before Install because both the arguments and the log paths use the
            // variable and are expected to be expanded, so $2 becomes the script's folder.
            Environment.SetEnvironmentVariable("SETUP_TEST_FOLDER", folder);

            var result = new ExeInstaller(new AnsweringDialogHandler(InstallerMessageResult.OK)).Install(
                Path.Combine(folder, "failing_setup"), "--quiet %SETUP_TEST_FOLDER%", new[] { "%SETUP_TEST_FOLDER%/setup.log", "%SETUP_TEST_FOLDER%/missing.log" });

            Assert.Equal(ExeInstallerResultType.Failure, result.Type);
            Assert.Equal(5, result.ExitCode);
            // The merged log is named after the executable and ends in _failing_setup.log.
            Assert.EndsWith("_failing_setup.log", result.OperationLogPath);
            var merged = File.ReadAllText(result.OperationLogPath);
            Assert.Contains("Start of " + folder + "/setup.log", merged);
            Assert.Contains("setup failed: --quiet", merged);
            // missing.log was never written, so it leaves no trace in the merged log.
            Assert.DoesNotContain("missing.log", merged);
        }

        private static string WriteScript(string name, string body)
        {
            var folder = Path.Combine(Path.GetTempPath(), "setup-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, name);
            File.WriteAllText(path, "#!/bin/sh\n" + body + "\n");
            // Waiting for chmod to exit ensures the script is executable before its path is
            // returned.
            Process.Start("chmod", "+x " + path).WaitForExit();
            return path;
        }
    }
}
