/*
 * A folder chosen by the user (typed, or picked through DirectoryBrowseHelper in the view). A
 * location that is no valid rooted path is an error on BrowsedLocation.
 */
using Telerik.CommonInstaller.Application.Helpers;

namespace Telerik.CommonInstaller.InstallerUIBase.ViewModels
{
    public class DirectoryBrowserViewModel : ViewModelBase
    {
        private const string BrowsedLocationPropertyName = "BrowsedLocation";
        private const string InvalidLocationError = "Please enter a valid folder path.";

        private string browsedLocation;

        public string BrowsedLocation
        {
            get
            {
                return this.browsedLocation;
            }

            set
            {
                this.browsedLocation = value;

                this.ClearError(BrowsedLocationPropertyName);
                if (!PathValidator.IsPathValid(value))
                {
                    this.SetError(BrowsedLocationPropertyName, InvalidLocationError);
                }

                this.RaisePropertyChanged(BrowsedLocationPropertyName);
            }
        }
    }
}
