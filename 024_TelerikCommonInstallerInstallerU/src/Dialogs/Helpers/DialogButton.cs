/*
 * Represents one dialog button tied to a DialogOption. The constructor derives the button's label
 * from the option and wires a command. When invoked, the command writes the option into the owning
 * view's DialogResult and then closes that view. The caller learns which button was pressed by
 * reading DialogResult once the view has closed.
 */
using System.Windows.Input;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.Helpers
{
    public class DialogButton
    {
        /// <summary>
        /// The dialog that receives the chosen option; only the two-argument constructor assigns
        /// it.
        /// </summary>
        private readonly IDialogView view;

        public DialogButton()
        {
        }

        public DialogButton(DialogOption dialogOption, IDialogView view)
        {
            this.view = view;
            this.DialogOption = dialogOption;
            this.ButtonText = GetButtonText(dialogOption);
            this.ButtonCommand = new DelegateCommand(this.ButtonClick);
        }

        public string ButtonText
        {
            get;
            set;
        }

        public DialogOption DialogOption
        {
            get;
            set;
        }

        public ICommand ButtonCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Maps each known option to an upper-case label with a leading underscore, which WPF
        /// treats as an access-key marker when the text is used as button content. Any other value
        /// falls back to the enum's own name, so an option missing from this switch still gets a
        /// label.
        /// </summary>
        private static string GetButtonText(DialogOption dialogOption)
        {
            switch (dialogOption)
            {
                case DialogOption.OK:
                    return "_OK";

                case DialogOption.Proceed:
                    return "_PROCEED";

                case DialogOption.Cancel:
                    return "_CANCEL";

                case DialogOption.Retry:
                    return "_RETRY";

                case DialogOption.Yes:
                    return "_YES";

                case DialogOption.No:
                    return "_NO";

                case DialogOption.About:
                    return "_ABOUT";

                case DialogOption.Ignore:
                    return "_IGNORE";

                case DialogOption.Minimize:
                    return "_MINIMIZE";

                default:
                    return dialogOption.ToString();
            }
        }

        private void ButtonClick(object param)
        {
            // The result is written before Close, so it is already set by the time the view
            // closes.
            this.view.DialogResult = this.DialogOption;
            this.view.Close();
        }
    }
}
