/*
 * Exception type that pairs a message with the inner exception it wraps, and adds no members of
 * its own.
 */
namespace Telerik.CommonInstaller.UI.Navigation
{
    using System;

    public class NavigationControllerException : Exception
    {
        public NavigationControllerException(string message, Exception innerException) : base(message, innerException)
        {
        }

    }
}
