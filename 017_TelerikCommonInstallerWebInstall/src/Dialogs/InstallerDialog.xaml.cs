/*
 * General dialog that shows a title, a message and a set of option buttons, optionally with an
 * exception message and its details. Both constructors pass everything, plus the dialog itself, to
 * the same view model type. The result starts as Cancel in either case.
 */
using System.Collections.Generic;
using System.Windows;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.Dialogs
{
    public partial class InstallerDialog : DialogBase
    {
        public InstallerDialog(string title, string message, IList<DialogOption> options)
            : base()
        {
            InitializeComponent();

            // Set before the view model exists, so Cancel stays the result unless an option is
            // assigned later.
            DialogResult = DialogOption.Cancel;
            this.DataContext = new InstallerDialogViewModel(title, message, options, this);
        }

        /// <summary>
        /// Overload for error cases; the two extra strings carry the exception text to the view
        /// model for display.
        /// </summary>
        public InstallerDialog(string title, string message, string exceptionMessage, string exceptionDetails, IList<DialogOption> options)
            : base()
        {
            InitializeComponent();

            DialogResult = DialogOption.Cancel;
            this.DataContext = new InstallerDialogViewModel(title, message, exceptionMessage, exceptionDetails, options, this);
        }

        public override DialogOption DialogResult
        {
            get; set;
        }
    }
}
