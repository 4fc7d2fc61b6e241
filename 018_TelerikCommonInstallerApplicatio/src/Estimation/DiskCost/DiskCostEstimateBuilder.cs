/*
 * Sums disk costs per drive root and turns the totals into a DiskCostEstimate. AddCost groups
 * paths with Path.GetPathRoot, so costs of 10 for C:\a and 5 for C:\b become 15 under C:\.
 * GetDiskCostEstimate then makes one free-space retriever for each root.
 */
using System.Collections.Generic;
using Telerik.CommonInstaller.Application.Helpers;
using System.IO;

namespace Telerik.CommonInstaller.Application.Estimation.DiskCost
{
    internal class DiskCostEstimateBuilder
    {
        private readonly Dictionary<string, double> cost = new Dictionary<string, double>();

        public void AddCost(string path, double diskCost)
        {
            // Only the root is kept, so any two paths on the same drive add into one entry.
            var root = Path.GetPathRoot(path);
            if (cost.ContainsKey(root))
            {
                cost[root] += diskCost;
            }
            else
            {
                cost[root] = diskCost;
            }
        }

        public DiskCostEstimate GetDiskCostEstimate()
        {
            var costInfo = new List<DiskCost>();
            // Produces one DiskCost for each distinct root, however many AddCost calls fed that
            // root.
            foreach (var pair in cost)
            {
                costInfo.Add(new DiskCost(new DiskSpaceRetriever(pair.Key), pair.Value));
            }

            return new DiskCostEstimate(costInfo);
        }
    }
}
