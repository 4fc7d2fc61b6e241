/*
 * Probes whether a fixed test URL answers a single web request and caches the result per instance,
 * so the request runs at most once for each helper object, on the first read of CanAccessAmazon.
 */
using System.Net;

namespace Telerik.CommonInstaller.ProductVersionService.Helpers
{
    class AmazonConnectionTestHelper
    {
        private static readonly string amazonTestUrl = "http://storage.example/amazonDotTest.gif";

        bool canAccessAmazonInitialized;
        bool canAccessAmazon;

        public bool CanAccessAmazon
        {
            get
            {
                if (!this.canAccessAmazonInitialized)
                {
                    // The flag is set before the probe runs, so if the probe throws, later reads
                    // return false without probing again.
                    this.canAccessAmazonInitialized = true;
                    this.canAccessAmazon = CheckCanAccessAmazon();
                }
                return this.canAccessAmazon;
            }
        }

        private static bool TestConnection(string testUrl)
        {
            var req = WebRequest.Create(testUrl);
            // Thirty seconds in milliseconds, so a first read of CanAccessAmazon can block about
            // this long.
            req.Timeout = 30000;
            try
            {
                // Any response counts as reachable. GetResponse raises WebException on failures
                // and HTTP error statuses, which yields false; other exception types propagate to
                // the caller.
                using (var response = req.GetResponse())
                {
                    if (response != null)
                    {
                        return true;
                    }
                }
            }
            catch (WebException )
            {
            }

            return false;
        }

        private bool CheckCanAccessAmazon()
        {
            return AmazonConnectionTestHelper.TestConnection(amazonTestUrl);
        }
    }
}
