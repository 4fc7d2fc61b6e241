/*
 * Raised by ExeInstaller when the installer process cannot be started or waited on. It wraps the
 * original error as its inner exception.
 */
using System;

namespace Telerik.CommonInstaller.Installation.Exe
{
    public class ExeInstallerException : Exception
    {
        public ExeInstallerException()
        {
        }

        public ExeInstallerException(string message)
            : base(message)
        {
        }

        public ExeInstallerException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
