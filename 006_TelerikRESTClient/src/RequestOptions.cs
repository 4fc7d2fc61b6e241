namespace Telerik.REST.Client
{
    using System;

    /// <summary>
    /// Holds preferences for an HTTP request.
    /// </summary>
    public class RequestOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RequestOptions"/> class.
        /// </summary>
        /// <param name="url">The request URL.</param>
        /// <param name="method">The request method.</param>
        public RequestOptions(string url, string method)
        {
            this.Url = url;
            this.Method = method;
        }

        /// <summary>
        /// Gets or sets the request URL.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Gets or sets the request method.
        /// </summary>
        public string Method { get; set; }

        /// <summary>
        /// Gets or sets the string content of the request body.
        /// </summary>
        public string RequestBody { get; set; }

        /// <summary>
        /// Gets or sets the array content of the archived request body.
        /// </summary>
        public byte[] RequestBodyArray { get; set; } = Array.Empty<Byte>();

        /// <summary>
        /// Specifies if the request body is gzipped.
        /// </summary>
        public bool RequestBodyArchived { get; set; }

        /// <summary>
        /// Specifies if the request will be sent without an authorization header.
        /// </summary>
        public bool SkipAuthentication { get; set; }

        /// <summary>
        /// Specifies if the request will be executed unauthenticated.
        /// </summary>
        public bool ExecuteAnonymously { get; set; }

        /// <summary>
        /// Specifies if the request body should be gzipped.
        /// </summary>
        public bool ShouldArchiveRequestBody { get; set; }

        /// <summary>
        /// Specifies if a failure to set up the connection's service point is ignored.
        /// </summary>
        public bool IsIgnoringServicePointError { get; set; }

        /// <summary>
        /// Gets or sets the request content type.
        /// </summary>
        public string ContentType { get; set; } = "application/json";

        /// <summary>
        /// Gets or sets the response content type.
        /// </summary>
        public string Accept { get; set; } = "application/json";

        /// <summary>
        /// Gets or sets the user agent.
        /// </summary>
        public string UserAgent { get; set; } = string.Empty;
    }
}
