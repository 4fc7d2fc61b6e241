/*
 * View model for a window that lists per-package download and install estimates with their totals.
 * Populate wraps each estimate in a ProductEstimationViewModel and sums the download and install
 * estimates across all packages. The close command closes whatever IView has been assigned to
 * View. The hour and minute properties raise change notifications, but callers set them; Populate
 * does not.
 */
using System.Windows.Input;
using System.Collections.Generic;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;
using System.Linq;
using Telerik.CommonInstaller.Application.Estimation;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels
{
    public class EstimationDetailsWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing fields for the notifying properties below. Each setter returns early when the
        /// value is unchanged, so no redundant PropertyChanged is raised.
        /// </summary>
        private int totalHours;
        private int totalMinutes;
        private int roundHours;

        public EstimationDetailsWindowViewModel()
        {
            this.CloseCommand = new DelegateCommand(this.Close);
        }

        public IView View
        {
            get;
            set;
        }

        /// <summary>
        /// Packages and the two totals raise no change notification, so Populate must run before
        /// the view reads them for their values to appear.
        /// </summary>
        public IEnumerable<ProductEstimationViewModel> Packages
        {
            get;
            private set;
        }

        public ICommand CloseCommand
        {
            get;
            private set;
        }

        public double TotalDownloadEstimation
        {
            get;
            set;
        }

        public double TotalInstallEstimation
        {
            get;
            set;
        }

        public int TotalMinutes
        {
            get
            {
                return this.totalMinutes;
            }
            set
            {
                if (this.totalMinutes == value)
                {
                    return;
                }
                this.totalMinutes = value;
                this.RaisePropertyChanged("TotalMinutes");
            }
        }

        public int TotalHours
        {
            get
            {
                return this.totalHours;
            }
            set
            {
                if (this.totalHours == value)
                {
                    return;
                }
                this.totalHours = value;
                this.RaisePropertyChanged("TotalHours");
            }
        }

        public int RoundHours
        {
            get
            {
                return this.roundHours;
            }
            set
            {
                if (this.roundHours == value)
                {
                    return;
                }
                this.roundHours = value;
                this.RaisePropertyChanged("RoundHours");
            }
        }

        public void Populate(IEnumerable<IPackageEstimate> packageEstimates)
        {
            // ToArray materialises the wrappers once, so enumerating Packages again does not
            // create new view models.
            this.Packages = packageEstimates.Select(p => new ProductEstimationViewModel(p)).ToArray();
            // The input is enumerated again for each sum, three passes in all. For example,
            // download estimates of 3 and 4 give a TotalDownloadEstimation of 7. An empty input
            // gives no packages and totals of 0.
            this.TotalDownloadEstimation = packageEstimates.Sum(p => p.DownloadEstimate);
            this.TotalInstallEstimation = packageEstimates.Sum(p => p.InstallEstimate);
        }

        private void Close(object o)
        {
            // View must be assigned before this command runs.
            this.View.Close();
        }
    }
}
