/*
 * Window that reports an application error. The exception it receives goes straight to its view
 * model, which backs the bound content, and the window implements IView so callers holding that
 * interface can close it.
 */
using System;
using System.Net.NetworkInformation;
using System.Windows;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.Dialogs
{
    public partial class ApplicationErrorDialog : Window, IView
    {
        public ApplicationErrorDialog(Exception e)
        {
            InitializeComponent();
            
            this.DataContext = new ApplicationErrorDialogViewModel(e);
        }

        #region IView

        /// <summary>
        /// Explicit implementation, reachable only through an IView reference, that forwards to
        /// Window.Close.
        /// </summary>
        void IView.Close()
        {
            this.Close();
        }

        #endregion
    }
}
