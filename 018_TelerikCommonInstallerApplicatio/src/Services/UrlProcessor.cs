using System;

namespace Telerik.CommonInstaller.Application.Services
{
    /// <summary>
    /// Accepts only absolute http and https addresses, so that nothing else is handed to the shell to start.
    /// </summary>
    public class UrlProcessor : IUrlProcessor
    {
        public string GetProcessedUrl(string url)
        {
            var uri = new Uri(url, UriKind.Absolute);
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
            {
                throw new ArgumentException(string.Format("Not a web address: {0}", url), "url");
            }

            return uri.AbsoluteUri;
        }
    }
}
