/*
 * Exception type for denied registry access, with constructors for no message, a message, or a
 * message plus the exception that caused it.
 */
using System;

namespace Telerik.IO.Registry
{
    public class RegistryAccessDeniedException : Exception
    {
        public RegistryAccessDeniedException()
        {
        }

        public RegistryAccessDeniedException(string message) : base(message)
        {
        }

        public RegistryAccessDeniedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
