/*
 * Lists, for each failed installation, what went wrong and how to solve it.
 */
using System.Collections.Generic;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels
{
    public class TroubleshootingWindowViewModel : ViewModelBase
    {
        public TroubleshootingWindowViewModel(IList<IErrorTroubleshootingGuide> troubleshootingGuides)
        {
            this.TroubleshootingGuides = troubleshootingGuides;
        }

        public IList<IErrorTroubleshootingGuide> TroubleshootingGuides { get; private set; }
    }
}
