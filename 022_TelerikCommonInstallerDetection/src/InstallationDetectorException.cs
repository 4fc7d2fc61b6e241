/*
 * A dedicated exception type whose two constructors pass a message, and optionally the exception
 * that caused it, unchanged to Exception.
 */
using System;

namespace Telerik.CommonInstaller.Detection
{
    public class InstallationDetectorException : Exception
    {
        public InstallationDetectorException(string message)
            : base(message)
        {
        }

        public InstallationDetectorException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
