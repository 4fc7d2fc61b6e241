/*
 * Pairs a drive with the space an installation is expected to take on it; DiskCostEstimate
 * compares Cost against GetAvailableFreeSpaceMB.
 */
using System.IO;

namespace Telerik.CommonInstaller.Application.DiskCostEstimation
{
    public class DiskCost
    {
        public DiskCost(DriveInfo driveInfo, double diskCost)
        {
            this.DriveInfo = driveInfo;
            this.Cost = diskCost;
        }

        public DriveInfo DriveInfo { get; private set; }

        public double Cost { get; private set; }
    }
}
