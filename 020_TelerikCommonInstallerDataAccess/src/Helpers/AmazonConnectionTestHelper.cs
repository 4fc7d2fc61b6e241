/*
 * Answers whether a fixed URL can be fetched over HTTP. The check runs once per instance, and its
 * result is cached for every later read of CanAccessAmazon.
 */
using System.Net;

namespace Telerik.CommonInstaller.DataAccess.Helpers
{
    internal class AmazonConnectionTestHelper
    {
        private const string AmazonTestUrl = @"http://installer-assets.example/amazonDotTest.gif";
        private bool canAccessAmazonInitialized;
        private bool canAccessAmazon;

        public bool CanAccessAmazon
        {
            get
            {
                if (!this.canAccessAmazonInitialized)
                {
                    // The flag is set before the check runs. If CheckCanAccessAmazon throws
                    // anything other than a WebException, later reads skip the check and return
                    // the default false.
                    this.canAccessAmazonInitialized = true;

                    this.canAccessAmazon = this.CheckCanAccessAmazon();
                }

                return this.canAccessAmazon;
            }
        }

        private static bool TestConnection(string testUrl)
        {
            WebRequest req = WebRequest.Create(testUrl);
            // The timeout is 30000 ms, so the first read of CanAccessAmazon can block its caller
            // for up to 30 seconds.
            req.Timeout = 30000;

            try
            {
                using (WebResponse response = req.GetResponse())
                {
                    if (response != null)
                    {
                        return true;
                    }
                }
            }
            catch (WebException)
            {
                // A timeout, a DNS failure or an HTTP error status all arrive as WebException and
                // count as no access. Other exceptions propagate.
                return false;
            }

            return false;
        }

        private bool CheckCanAccessAmazon()
        {
            return TestConnection(AmazonTestUrl);
        }
    }
}
