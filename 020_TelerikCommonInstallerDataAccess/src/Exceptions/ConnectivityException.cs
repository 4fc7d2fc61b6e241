/*
 * Exception for connectivity failures that keeps the requested URL. The URL is exposed through
 * IServiceCallException, so UrlRetriever's exception searches can find it.
 */
using System;
using Telerik.Exceptions;

namespace Telerik.CommonInstaller.DataAccess.Exceptions
{
    public class ConnectivityException : Exception, IServiceCallException
    {
        public ConnectivityException(string message, string url, Exception innerException)
            : base(message, innerException)
        {
            this.Url = url;
        }

        public string Url { get; private set; }
    }
}
