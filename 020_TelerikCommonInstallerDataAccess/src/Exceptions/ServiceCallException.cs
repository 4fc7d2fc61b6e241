/*
 * General exception for a failed service call, which uses the URL both as its message and as its
 * IServiceCallException URL.
 */
using System;

namespace Telerik.CommonInstaller.DataAccess.Exceptions
{
    public class ServiceCallException : Exception, IServiceCallException
    {
        public ServiceCallException(string url, Exception innerException) : base(url, innerException)
        {
            this.Url = url;
        }

        public string Url { get; private set; }
    }
}
