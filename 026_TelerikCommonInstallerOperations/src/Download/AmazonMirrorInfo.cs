/*
 * Wraps an installer download record as a download mirror, passing its URL, cookie, SHA-1 hash and
 * client id to the base mirror.
 */
using Telerik.CommonInstaller.Operations.Helpers;
using Telerik.CommonInstaller.SystemWrappers.Common;
using Telerik.CommonInstaller.SystemWrappers.Http;
using Telerik.WebSite.DataContracts;

namespace Telerik.CommonInstaller.Operations.Download
{
    public class AmazonMirrorInfo : DownloadMirrorInfo
    {
        /// <summary>
        /// Static, so turning use off through any instance turns it off for every Amazon mirror.
        /// </summary>
        private static bool shouldUseAmazon = true;

        public AmazonMirrorInfo(InstallerDownloadInfo releaseInfo)
            : base(releaseInfo.DownloadUrl, releaseInfo.AuthenticationCookie, releaseInfo.Sha1Hash, releaseInfo.ClientId)
        {
        }

        protected override bool ShouldBeUsed
        {
            get
            {
                return AmazonMirrorInfo.shouldUseAmazon;
            }
            set
            {
                shouldUseAmazon = value;
            }
        }
    }
}
