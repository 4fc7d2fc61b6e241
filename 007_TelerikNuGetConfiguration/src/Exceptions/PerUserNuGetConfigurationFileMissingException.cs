/*
 * Exception that passes its message and inner exception unchanged to the base Exception
 * constructor.
 */
using System;

namespace Telerik.NuGet.Configuration.Exceptions
{
    public class PerUserNuGetConfigurationFileMissingException : Exception
    {
        public PerUserNuGetConfigurationFileMissingException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
