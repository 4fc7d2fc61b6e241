/*
 * Carries the error report of a failed action to event handlers; the report is set once in the
 * constructor and cannot be replaced from outside.
 */
namespace Telerik.CommonInstaller.Application.Actions
{
    using System;
    using Telerik.CommonInstaller.Application.ErrorReports;

    public class ActionFailedEventArgs : EventArgs
    {
        public ActionFailedEventArgs(IErrorReport report)
        {
            this.ErrorReport = report;
        }

        public IErrorReport ErrorReport { get; private set; }
    }
}
