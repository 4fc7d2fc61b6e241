/*
 * Immutable description of a failure, holding either the exception that caused it or a short text,
 * plus optional details and a log file path.
 */
using System;

namespace Telerik.OperationFramework.Operation
{
    public class ErrorDetails
    {
        public ErrorDetails(Exception exception)
            : this(exception, null, null, null)
        { }

        public ErrorDetails(Exception exception, string details)
            : this(exception, null, details, null)
        { }

        public ErrorDetails(string shortDescription, string details)
            : this(null, shortDescription, details, null)
        { }

        public ErrorDetails(string shortDescription, string details, string logFilePath)
            : this(null, shortDescription, details, logFilePath)
        { }

        /// <summary>
        /// Every public constructor routes here; those taking an Exception leave ShortDescription
        /// null, those taking text leave Exception null, and only the three-string form sets
        /// LogFilePath.
        /// </summary>
        private ErrorDetails(Exception exception, string shortDescription, string details, string logFilePath)
        {
            this.Exception = exception;
            this.ShortDescription = shortDescription;
            this.Details = details;
            this.LogFilePath = logFilePath;
        }

        public Exception Exception { get; private set; }

        public string ShortDescription { get; private set; }

        public string Details { get; private set; }

        public string LogFilePath { get; private set; }
    }
}
