namespace Telerik.CommonInstaller.UI.Navigation
{    
    using System;

    /// <summary>
    /// A specific exception which could be thrown when navigation is impossible.
    /// </summary>
    public class NavigationControllerException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the NavigationControllerException class with a specified error message.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public NavigationControllerException(string message, Exception innerException) : base(message, innerException)            
        {            
        }
    }
}
