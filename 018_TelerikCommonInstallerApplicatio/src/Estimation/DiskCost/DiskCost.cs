/*
 * Sets a required size for each drive against that drive's free-space reader and checks all of
 * them together. DiskCostEstimate holds the list read-only, and CheckCost stops at the first drive
 * whose cost is more than its retriever reports as free.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Telerik.CommonInstaller.Application.Helpers;

namespace Telerik.CommonInstaller.Application.Estimation.DiskCost
{
    public class DiskCost
    {
        public DiskCost(DiskSpaceRetriever diskSpaceRetriever, double diskCost)
        {
            this.DiskSpaceRetriever = diskSpaceRetriever;
            this.Cost = diskCost;
        }

        public DiskSpaceRetriever DiskSpaceRetriever { get; private set; }
        public double Cost { get; private set; }
    }

    public class DiskCostEstimate
    {
        public DiskCostEstimate(List<DiskCost> costInfo)
        {
            CostInfos = costInfo.AsReadOnly();
        }

        public ReadOnlyCollection<DiskCost> CostInfos { get; private set; }

        /// <summary>
        /// Free space is read again on every call rather than cached. An empty list returns true.
        /// Cost is compared directly with a value in megabytes, so it must use that unit.
        /// </summary>
        public bool CheckCost()
        {
            foreach (var costInfo in CostInfos)
            {
                if (costInfo.Cost > costInfo.DiskSpaceRetriever.GetAvailableFreeSpaceMB())
                {
                    return false;
                }
            }

            return true;
        }
    }
}
