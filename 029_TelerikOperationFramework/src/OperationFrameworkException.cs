/*
 * Declares an exception whose three constructors hand an optional message and inner cause
 * unchanged to the base Exception constructors.
 */
using System;

namespace Telerik.OperationFramework
{
    public class OperationFrameworkException : Exception
    {
        public OperationFrameworkException()
        {
        }

        public OperationFrameworkException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// The cause is exposed to catchers as InnerException.
        /// </summary>
        public OperationFrameworkException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
