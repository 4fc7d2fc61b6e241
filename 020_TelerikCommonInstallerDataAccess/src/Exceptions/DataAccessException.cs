using System;
using Telerik.Exceptions;

namespace Telerik.CommonInstaller.DataAccess.Exceptions
{
    /// <summary>
    /// Exception class thrown on data access layer failures.
    /// </summary>
    public class DataAccessException : ApplicationException, IServiceCallException
    {
        public DataAccessException(string message, string url, Exception innerException) : base(message, innerException)
        {
            this.Url = url;
        }

        public string Url { get; private set; }
    }
}
