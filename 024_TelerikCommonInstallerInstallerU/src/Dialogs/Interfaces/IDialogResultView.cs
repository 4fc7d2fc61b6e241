/*
 * A nullable bool dialog result, with the same shape as Window.DialogResult.
 */
using System.Windows;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces
{
    public interface IDialogResultView
    {
        bool? DialogResult { get; set; }
    }
}
