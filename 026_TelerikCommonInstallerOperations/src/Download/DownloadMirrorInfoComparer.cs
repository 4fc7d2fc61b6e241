using System;
using System.Collections.Generic;

namespace Telerik.CommonInstaller.Operations.Download
{
    /// <summary>
    /// Mirrors are the same when they point at the same address.
    /// </summary>
    public class DownloadMirrorInfoComparer : IEqualityComparer<IDownloadMirrorInfo>
    {
        public bool Equals(IDownloadMirrorInfo x, IDownloadMirrorInfo y)
        {
            return string.Equals(x?.Address, y?.Address, StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(IDownloadMirrorInfo obj)
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(obj.Address);
        }
    }
}
