/*
 * Describes a download source: address, authentication cookie, client id and SHA-1 string, plus a
 * bad-connection flag read and set through methods; the CDN variant adds an unsecure address.
 */
using System.Net;

namespace Telerik.CommonInstaller.Operations.Download
{
    public interface IDownloadMirrorInfo
    {
        string Address { get; }

        Cookie AuthenticationCookie { get; }

        int ClientId { get; }

        string Sha1 { get; }

        bool GetHasBadConnection();

        void SetHasBadConnection();

        string ToString();
    }

    public interface ICdnMirrorInfo : IDownloadMirrorInfo
    {
        string UnsecureAddress { get; }
    }
}
