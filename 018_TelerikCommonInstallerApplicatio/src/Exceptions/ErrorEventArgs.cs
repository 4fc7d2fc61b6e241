/*
 * Carries an exception to event handlers, which report back through the settable ShouldRetry and
 * Handled flags.
 */
using System;

namespace Telerik.CommonInstaller.Application.Exceptions
{
    public class ErrorEventArgs : EventArgs
    {
        public ErrorEventArgs(Exception e)
        {
            this.Exception = e;
        }

        public Exception Exception { get; private set; }

        public bool ShouldRetry { get; set; }

        public bool Handled { get; set; }
    }
}
