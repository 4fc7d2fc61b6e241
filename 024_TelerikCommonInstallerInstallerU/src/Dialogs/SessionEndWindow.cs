/*
 * Base window whose closing ends the shared session with the reason RequestedByUser, before the
 * normal WPF closed handling runs.
 */
using System;
using System.Windows;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs
{
    public class SessionEndWindow : Window
    {
        protected override void OnClosed(EventArgs e)
        {
            Telerik.CommonInstaller.Application.Services.SessionService.Instance.EndSession(
                Telerik.CommonInstaller.Application.Services.SessionEndReasonType.RequestedByUser,
                false);

            base.OnClosed(e);
        }
    }
}
