/*
 * Treats two installation infos as equal when InstallationName, InstallationPath and InstanceId
 * all match by ordinal string comparison. Version, product, preview and package fields are
 * ignored, so infos that differ only in those fields count as equal.
 */
using System.Collections.Generic;

namespace VisualStudioDetection
{
    public class VisualStudioInfoComparer : IEqualityComparer<IVisualStudioInfo>
    {
        public bool Equals(IVisualStudioInfo x, IVisualStudioInfo y)
        {
            if (x.InstallationName != y.InstallationName)
            {
                return false;
            }

            if (x.InstallationPath != y.InstallationPath)
            {
                return false;
            }

            if (x.InstanceId != y.InstanceId)
            {
                return false;
            }

            return true;
       }

        /// <summary>
        /// A null field hashes like an empty string and the three hashes are XORed, so infos that
        /// are equal under Equals always get the same hash.
        /// </summary>
        public int GetHashCode(IVisualStudioInfo info)
        {
            var hashCodeName = info.InstallationName == null ? string.Empty.GetHashCode() : info.InstallationName.GetHashCode();
            var hashCodePath = info.InstallationPath == null ? string.Empty.GetHashCode() : info.InstallationPath.GetHashCode();
            var hashCodeId = info.InstanceId == null ? string.Empty.GetHashCode() : info.InstanceId.GetHashCode();
            return (hashCodeName ^ hashCodePath ^ hashCodeId).GetHashCode();
        }
    }
}
