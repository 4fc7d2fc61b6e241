/*
 * Thrown when moving to another page fails. The navigation runs on a background worker, so the
 * stack trace of the original failure travels as text and is kept in StackTrace.
 */
using System;

namespace Telerik.CommonInstaller.InstallerUIBase.Navigation
{
    public class NavigationException : Exception
    {
        private readonly string stackTrace;

        public NavigationException(string message)
            : base(message)
        {
        }

        public NavigationException(string message, string stackTrace)
            : base(message)
        {
            this.stackTrace = stackTrace;
        }

        public override string StackTrace
        {
            get { return this.stackTrace ?? base.StackTrace; }
        }
    }
}
