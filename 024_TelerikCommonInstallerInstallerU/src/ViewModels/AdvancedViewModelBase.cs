/*
 * View model of a dialog that closes itself (the dialog service sets View) and saves user
 * settings through the settings repository.
 */
using Telerik.CommonInstaller.Application.UserSettings;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;

namespace Telerik.CommonInstaller.InstallerUIBase.ViewModels
{
    public abstract class AdvancedViewModelBase : ViewModelBase
    {
        protected AdvancedViewModelBase()
        {
            this.SettingsRepository = new SettingsRepository();
        }

        public IView View { get; set; }

        protected ISettingsRepository SettingsRepository { get; private set; }
    }
}
