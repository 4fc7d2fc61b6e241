/*
 * Wraps any exception thrown by a service call, using the called url as both the message and Url.
 */
namespace Telerik.Exceptions
{
    using System;

    public class ServiceCallException : Exception, IServiceCallException
    {
        public ServiceCallException(string url, Exception innerException)
            : base(url, innerException)
        {
            this.Url = url;
        }

        public string Url { get; private set; }
    }
}
