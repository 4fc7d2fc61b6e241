/*
 * Holds what the summary page shows for one action: a name, an image name, a label and a
 * DelegateCommand that runs the given delegate. IsVisible is the only member callers can change
 * after construction, and it starts false.
 */
using System;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.ViewModels
{
    public class SummaryPageActionViewModel : ViewModelBase
    {
        public SummaryPageActionViewModel(string name, string imageName, string label, Action action)
        {
            this.Name = name;
            this.ImageName = imageName;
            this.Label = label;
            this.Command = new DelegateCommand(action);
        }

        public string Name { get; private set; }

        public string ImageName { get; private set; }

        public string Label { get; private set; }

        public bool IsVisible { get; set; }

        public DelegateCommand Command { get; private set; }
    }
}
