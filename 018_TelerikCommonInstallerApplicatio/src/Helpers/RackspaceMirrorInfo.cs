/*
 * Describes a download mirror built from either an installer or a control panel release info. The
 * url, authentication cookie, SHA-1 hash and client id are copied into the base.
 */
using Telerik.CommonInstaller.Operations.Download;
using Telerik.WebSite.DataContracts;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public class RackspaceMirrorInfo : DownloadMirrorInfo
    {
        /// <summary>
        /// Static, so setting ShouldBeUsed on any one instance switches the mirror on or off for
        /// every instance in the process. It starts switched on.
        /// </summary>
        private static bool shouldUseRackspace = true;

        public RackspaceMirrorInfo(InstallerDownloadInfo releaseInfo)
            : base(releaseInfo.DownloadUrl, releaseInfo.AuthenticationCookie, releaseInfo.Sha1Hash, releaseInfo.ClientId)
        {
        }

        public RackspaceMirrorInfo(ControlPanelReleaseInfo releaseInfo)
            : base(releaseInfo.DownloadUrl, releaseInfo.AuthenticationCookie, releaseInfo.Sha1Hash, releaseInfo.ClientId)
        {
        }

        protected override bool ShouldBeUsed
        {
            get
            {
                return shouldUseRackspace;
            }

            set
            {
                shouldUseRackspace = value;
            }
        }
    }
}
