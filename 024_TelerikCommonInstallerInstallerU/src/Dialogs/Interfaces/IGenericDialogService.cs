/*
 * Opens windows by type. The generic overloads require a Window with a parameterless constructor
 * and may take a data context. Show is the variant without "Dialog" in its name.
 */
using System.Collections.Generic;
using System.Windows;

using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces
{
    public interface IGenericDialogService
    {
        void ShowDialog<T>()
            where T : Window, new();

        void ShowDialog<T>(ViewModelBase dataContext)
            where T : Window, new();

        /// <summary>
        /// This overload also requires IView, so the window it opens can be closed through that
        /// interface.
        /// </summary>
        void ShowDialog<T>(AdvancedViewModelBase dataContext)
            where T : Window, IView, new();

        DialogOption ShowDialog(string title, string message, IList<DialogOption> options);

        void Show<T>()
            where T : Window, new();
    }
}
