/*
 * Wraps a WebException, using the called url as message and Url and copying the inner exception's
 * Status and Response.
 */
namespace Telerik.Exceptions
{
    using System.Net;

    public class RestWebException : WebException, IServiceCallException
    {
        public RestWebException(string url, WebException innerException)
            : base(url, innerException, innerException.Status, innerException.Response)
        {
            this.Url = url;
        }

        public string Url { get; private set; }
    }
}
