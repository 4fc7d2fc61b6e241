using System;

namespace Telerik.CommonInstaller.Operations.Download
{
    /// <summary>
    /// A content-delivery mirror whose plain http address is asked for only when the secure one fails.
    /// </summary>
    public class CDNMirrorInfo : DownloadMirrorInfo, ICdnMirrorInfo
    {
        private readonly Func<string> getUnsecureAddress;

        public CDNMirrorInfo(string address, Func<string> getUnsecureAddress)
            : base(address, null, null, 0)
        {
            this.getUnsecureAddress = getUnsecureAddress;
        }

        public string UnsecureAddress
        {
            get { return this.getUnsecureAddress(); }
        }
    }
}
