/*
 * Window shown after an application crash. The error-info constructor first runs the parameterless
 * one to build the XAML content. It then sets an ApplicationErrorReporterViewModel as the
 * DataContext, passing the window as its IView so the view model can close it.
 */
using System.Windows;
using System.Windows.Controls;

using Telerik.CommonInstaller.Application.ErrorReports.Application;
using Telerik.CommonInstaller.ControlPanel.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Dialogs
{
    /// <summary>
    /// Defines the dialog which shows to the user when there is an unhandles application exception.
    /// </summary>
    public partial class ApplicationErrorReporter : Window, IView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationErrorReporter"/> class.
        /// </summary>
        public ApplicationErrorReporter()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationErrorReporter"/> class.
        /// </summary>
        /// <param name="errorReport">The information for an application crash.</param>
        public ApplicationErrorReporter(IApplicationCrashErrorInfo errorReport) : this()
        {
            this.DataContext = new ApplicationErrorReporterViewModel(errorReport, this);
        }

        /// <summary>
        /// Handles the Send button's Click by giving that button keyboard focus; nothing is sent
        /// here.
        /// </summary>
        private void OnClick(object sender, RoutedEventArgs e)
        {
            ((Button)sender).Focus();
        }


        #region IView Members

        /// <summary>
        /// Implementing IView explicitly lets the view model close the window without holding a
        /// Window reference.
        /// </summary>
        void IView.Close()
        {
            this.Close();
        }

        #endregion

        /// <summary>
        /// The Close button closes the window directly, without going through the view model.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
