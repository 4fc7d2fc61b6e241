/*
 * Exception that only passes a message and an inner exception to the base Exception constructor.
 */
using System;

namespace Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Navigation
{
    public class NavigationControllerException : Exception
    {
        public NavigationControllerException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
