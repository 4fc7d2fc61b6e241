/*
 * Holds one download source: its address, an optional authentication cookie, an optional SHA1 and
 * a client id. It also holds a usable flag that starts true and is cleared by SetHasBadConnection.
 * GetHasBadConnection returns that flag inverted, so callers choose mirrors by skipping those that
 * report a bad connection.
 */
using System.Net;

namespace Telerik.CommonInstaller.Operations.Download
{
    /// <summary>
    /// A place a file can be downloaded from; once its connection proves bad it is no longer used.
    /// </summary>
    public class DownloadMirrorInfo : IDownloadMirrorInfo
    {
        private bool shouldBeUsed = true;

        public DownloadMirrorInfo(string address, Cookie authenticationCookie, string sha1, int clientId)
        {
            this.Address = address;
            this.AuthenticationCookie = authenticationCookie;
            this.Sha1 = sha1;
            this.ClientId = clientId;
        }

        public string Address { get; private set; }

        public Cookie AuthenticationCookie { get; private set; }

        public int ClientId { get; private set; }

        public string Sha1 { get; private set; }

        /// <summary>
        /// Virtual so a subclass can keep the flag elsewhere. Both public connection methods go
        /// through this property rather than the field.
        /// </summary>
        protected virtual bool ShouldBeUsed
        {
            get { return this.shouldBeUsed; }
            set { this.shouldBeUsed = value; }
        }

        public bool GetHasBadConnection()
        {
            return !this.ShouldBeUsed;
        }

        public void SetHasBadConnection()
        {
            this.ShouldBeUsed = false;
        }

        public override string ToString()
        {
            return this.Address;
        }
    }
}
