/*
 * The message shown when the installation does not fit on a drive: for each drive without enough
 * free space, what the installation needs there and what is free.
 */
using System.Text;
using Telerik.CommonInstaller.Application.Estimation.DiskCost;

namespace Telerik.CommonInstaller.InstallerUIBase.Helpers
{
    public static class DiskCostEstimateFormatter
    {
        public static string GetString(DiskCostEstimate diskCostEstimate)
        {
            var builder = new StringBuilder();
            builder.AppendLine("There is not enough free disk space for the installation:");
            foreach (var diskCost in diskCostEstimate.CostInfos)
            {
                var availableSpace = diskCost.DiskSpaceRetriever.GetAvailableFreeSpaceMB();
                if (diskCost.Cost > availableSpace)
                {
                    builder.AppendLine(string.Format("    - {0} needs {1:0} MB, {2:0} MB are free", diskCost.DiskSpaceRetriever.RootPath, diskCost.Cost, availableSpace));
                }
            }

            return builder.ToString();
        }
    }
}
