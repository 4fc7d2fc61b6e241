/*
 * Opens any window type over the owner, with or without a view model; a view model that closes
 * its dialog itself gets the window as its View. Message dialogs come from the program's own
 * installer dialog.
 */
using System.Collections.Generic;
using System.Windows;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.DialogService
{
    /// <summary>
    /// Windows are created here by type, so each T needs a public parameterless constructor. All
    /// overloads share the owner setup from DialogServiceBase.
    /// </summary>
    public abstract class GenericDialogServiceBase : DialogServiceBase, IGenericDialogService
    {
        protected GenericDialogServiceBase(Window owner)
            : base(owner)
        {
        }

        public void ShowDialog<T>()
            where T : Window, new()
        {
            this.ShowWindowDialog(new T());
        }

        public void ShowDialog<T>(ViewModelBase dataContext)
            where T : Window, new()
        {
            // DataContext is set in the initializer, before the window is owned or shown, so its
            // bindings already see the view model when it loads.
            this.ShowWindowDialog(new T { DataContext = dataContext });
        }

        public void ShowDialog<T>(AdvancedViewModelBase dataContext)
            where T : Window, IView, new()
        {
            var window = new T { DataContext = dataContext };
            // The view model gets its window before the window opens, so it can close the dialog
            // from its own commands.
            dataContext.View = window;

            this.ShowWindowDialog(window);
        }

        public DialogOption ShowDialog(string title, string message, IList<DialogOption> options)
        {
            // The dialog comes from the subclass, the same kind of installer dialog that
            // ApplicationBase shows for service messages.
            var dialog = this.CreateInstallerDialog(title, message, options);
            this.InitializeWindow(dialog);

            // Returns whichever option the user picked among those passed in.
            return dialog.ShowDialog();
        }

        /// <summary>
        /// Modeless, unlike the other overloads: Show returns at once and nothing waits for the
        /// window to close.
        /// </summary>
        public void Show<T>()
            where T : Window, new()
        {
            var window = new T();
            this.InitializeWindow(window);
            window.Show();
        }

        protected abstract DialogBase CreateInstallerDialog(string title, string message, IList<DialogOption> options);

        /// <summary>
        /// Every modal overload comes through here, so owner and placement are always set before
        /// ShowDialog.
        /// </summary>
        private void ShowWindowDialog(Window window)
        {
            this.InitializeWindow(window);
            window.ShowDialog();
        }
    }
}
