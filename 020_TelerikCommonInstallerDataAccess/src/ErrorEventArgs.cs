namespace Telerik.CommonInstaller.DataAccess
{
    using System;

    /// <summary>
    /// Arguments passed to the event handlers executed when error events occur.
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Initialize new instance of <see cref="ErrorEventArgs"/> class.
        /// </summary>
        /// <param name="e">Exception which triggered the error event.</param>
        public ErrorEventArgs(Exception e)
        {
            this.Exception = e;
        }

        /// <summary>
        /// Gets the exception which triggered the error event.
        /// </summary>
        public Exception Exception { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the operation which triggered the error event should be retried.
        /// </summary>
        public bool ShouldRetry { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the exception has been handled and should not be re-thrown.
        /// </summary>
        public bool Handled { get; set; }
    }
}
