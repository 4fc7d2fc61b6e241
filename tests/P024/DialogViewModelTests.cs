/*
 * Builds InstallerDialogViewModel over a recording IDialogView. It checks the button texts, and
 * checks that executing a button's command leaves that button's option as the view's result and
 * closes the view.
 */
using System.Linq;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P024
{
    // The installer dialog: one button per option offered; a button closes the dialog with its option.
    public class DialogViewModelTests
    {
        [Fact]
        public void TheChosenOptionIsTheDialogsResult()
        {
            var view = new DialogView();
            var viewModel = new InstallerDialogViewModel("Title", "Message", new[] { DialogOption.Retry, DialogOption.Cancel }, view);

            // The texts follow the order of the options passed in; the leading underscore marks
            // the WPF access key.
            Assert.Equal(new[] { "_RETRY", "_CANCEL" }, viewModel.Buttons.Select(b => b.ButtonText));

            viewModel.Buttons[1].ButtonCommand.Execute(null);

            Assert.Equal(DialogOption.Cancel, view.DialogResult);
            Assert.True(view.Closed);
        }

        /// <summary>
        /// Records the result the view model sets and whether Close was called; ShowDialog just
        /// returns the recorded result.
        /// </summary>
        private sealed class DialogView : IDialogView
        {
            public DialogOption DialogResult { get; set; }

            public bool Closed { get; private set; }

            public DialogOption ShowDialog()
            {
                return this.DialogResult;
            }

            public void Close()
            {
                this.Closed = true;
            }
        }
    }
}
