/*
 * A closable view whose modal result is a DialogOption instead of a nullable bool.
 */
using System.Windows;

using Telerik.CommonInstaller.Application.Helpers;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces
{
    public interface IDialogView : IView
    {
        DialogOption DialogResult { get; set; }

        DialogOption ShowDialog();
    }
}
