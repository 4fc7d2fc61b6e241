/*
 * One package's row in the estimation details window: its name, what it belongs to and the
 * download and install sizes (MB) it adds.
 */
using System.Collections.Generic;
using Telerik.CommonInstaller.Application.Estimation;

namespace Telerik.CommonInstaller.InstallerUIBase.ViewModels
{
    /// <summary>
    /// Every property reads the package estimate on each get. Nothing is cached and no change is
    /// raised, so the view only sees current values when it reads them again.
    /// </summary>
    public class ProductEstimationViewModel : ViewModelBase
    {
        private readonly IPackageEstimate packageEstimate;

        public ProductEstimationViewModel(IPackageEstimate packageEstimate)
        {
            this.packageEstimate = packageEstimate;
        }

        public string Name
        {
            get { return this.packageEstimate.Name; }
        }

        public string ProductName
        {
            get { return this.packageEstimate.ProductName; }
        }

        public string ProductGroupName
        {
            get { return this.packageEstimate.ProductGroupName; }
        }

        /// <summary>
        /// True only for PackageType.Prerequisite. Every other package type reads as not a
        /// prerequisite.
        /// </summary>
        public bool IsPrerequisite
        {
            get { return this.packageEstimate.PackageType == PackageType.Prerequisite; }
        }

        /// <summary>
        /// Passed through unchanged from the estimate.
        /// </summary>
        public IEnumerable<string> DependentPackages
        {
            get { return this.packageEstimate.DependentPackages; }
        }

        /// <summary>
        /// Returned as the estimate gives it, with no rounding here. Formatting for display is left
        /// to the view.
        /// </summary>
        public double DownloadEstimate
        {
            get { return this.packageEstimate.DownloadEstimate; }
        }

        public double InstallEstimate
        {
            get { return this.packageEstimate.InstallEstimate; }
        }
    }
}
