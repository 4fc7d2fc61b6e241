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
    public class RackspaceMirrorInfo : DownloadMirrorInfo
    {
        /// <summary>
        /// Static, so changing it through any instance changes whether every Rackspace mirror is
        /// used.
        /// </summary>
        private static bool shouldUseRackspace = true;

        public RackspaceMirrorInfo(InstallerDownloadInfo releaseInfo)
            : base(releaseInfo.DownloadUrl, releaseInfo.AuthenticationCookie, releaseInfo.Sha1Hash, releaseInfo.ClientId)
        {
        }

        protected override bool ShouldBeUsed
        {
            get
            {
                return RackspaceMirrorInfo.shouldUseRackspace;
            }
            set
            {
                shouldUseRackspace = value;
            }
        }
    }
}
