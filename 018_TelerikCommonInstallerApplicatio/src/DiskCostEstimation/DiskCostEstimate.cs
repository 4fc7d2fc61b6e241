/*
 * Holds per-drive disk costs and checks whether every drive has room for its share.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Telerik.CommonInstaller.Application.Helpers;

namespace Telerik.CommonInstaller.Application.DiskCostEstimation
{
    public class DiskCostEstimate
    {
        public DiskCostEstimate(List<DiskCost> costInfo)
        {
            this.CostInfos = costInfo.AsReadOnly();
        }

        public ReadOnlyCollection<DiskCost> CostInfos { get; private set; }

        /// <summary>
        /// Fails on the first drive whose cost exceeds its free space. A cost equal to the free
        /// space passes, and so does an empty list.
        /// </summary>
        public bool CheckCost()
        {
            foreach (DiskCost cost in this.CostInfos)
            {
                if (cost.Cost > cost.DriveInfo.GetAvailableFreeSpaceMB())
                {
                    return false;
                }
            }

            return true;
        }
    }
}
