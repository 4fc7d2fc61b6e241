/*
 * Carries a dialog request to a handler and the answer back in the same object; only DialogResult
 * can change after construction.
 */
using System;
using System.Collections.Generic;

namespace Telerik.CommonInstaller.Application.Helpers
{
    /// <summary>
    /// A question for the user: the handler shows it and sets the option chosen.
    /// </summary>
    public class DialogRequestedEventArgs : EventArgs
    {
        public DialogRequestedEventArgs(string title, string message, IList<DialogOption> dialogOptions, RequestedDialogType dialogType)
        {
            this.Title = title;
            this.Message = message;
            this.DialogOptions = dialogOptions;
            this.DialogType = dialogType;
            // Stays None until a handler writes a choice, so an unanswered request reads as None.
            this.DialogResult = DialogOption.None;
        }

        public string Title { get; private set; }

        public string Message { get; private set; }

        public IList<DialogOption> DialogOptions { get; private set; }

        public RequestedDialogType DialogType { get; private set; }

        public DialogOption DialogResult { get; set; }
    }
}
