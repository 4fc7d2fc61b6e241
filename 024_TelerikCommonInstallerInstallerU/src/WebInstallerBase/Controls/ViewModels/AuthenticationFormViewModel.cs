/*
 * Base of the sign-in and registration forms: the e-mail field every form has, the list of all
 * fields, and the form's errors. Error holds one line per field error; a form built to aggregate
 * them says once that required fields are missing instead of naming each. While
 * ShouldPushValidationToUI is set, a field is validated as its value changes; ForceValidation
 * validates every visible field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Controls.ViewModels
{
    /// <summary>
    /// Derived forms create their own fields, add them to AllFields and call
    /// SubscribeForFieldValueChanged for each, just as the constructor does for the e-mail field.
    /// </summary>
    public abstract class AuthenticationFormViewModel : ViewModelBase
    {
        private const string MissingRequiredFieldsError = "Please fill in all required fields.";

        /// <summary>
        /// Fixed at construction; it decides whether UpdateErrors merges the missing-required
        /// messages into one line.
        /// </summary>
        private readonly bool shouldAggregateMissingRequiredFieldsErrors;
        private bool shouldPushValidationToUI;
        /// <summary>
        /// Starts true and changes only through RefreshIsEmpty, which runs when a subscribed
        /// field's Value changes.
        /// </summary>
        private bool isEmpty = true;
        private bool busy;

        protected AuthenticationFormViewModel(bool shouldAggregateMissingRequiredFieldsErrors)
        {
            this.shouldAggregateMissingRequiredFieldsErrors = shouldAggregateMissingRequiredFieldsErrors;
            this.AllFields = new List<FormFieldViewModel>();

            // The e-mail field is visible and required on every form.
            this.EmailField = new RequiredFormFieldViewModel(true, "Email");
            this.AllFields.Add(this.EmailField);
            this.SubscribeForFieldValueChanged(this.EmailField);
        }

        public event EventHandler IsEmptyChanged;

        public FormFieldViewModel EmailField { get; private set; }

        public bool ShouldPushValidationToUI
        {
            get
            {
                return this.shouldPushValidationToUI;
            }

            set
            {
                if (this.shouldPushValidationToUI == value)
                {
                    return;
                }

                this.shouldPushValidationToUI = value;
                this.RaisePropertyChanged(nameof(this.ShouldPushValidationToUI));
            }
        }

        public bool IsEmpty
        {
            get { return this.isEmpty; }
        }

        public bool Busy
        {
            get
            {
                return this.busy;
            }

            set
            {
                if (this.busy == value)
                {
                    return;
                }

                this.busy = value;
                this.RaisePropertyChanged(nameof(this.Busy));
            }
        }

        protected IList<FormFieldViewModel> AllFields { get; private set; }

        /// <summary>
        /// Validates whether or not ShouldPushValidationToUI is set. Hidden fields are neither
        /// validated nor counted.
        /// </summary>
        public void ForceValidation()
        {
            foreach (var field in this.VisibleFields)
            {
                field.Validate();
            }

            this.UpdateErrors();
        }

        protected void SubscribeForFieldValueChanged(FormFieldViewModel field)
        {
            // The lambda captures the field and is never removed, so it lives as long as the field
            // holds its subscribers.
            field.PropertyChanged += (s, e) =>
            {
                // Only Value changes matter here; notifications for other properties of the field
                // are ignored.
                if (e.PropertyName != FormFieldViewModel.ValuePropertyName)
                {
                    return;
                }

                if (this.ShouldPushValidationToUI)
                {
                    field.Validate();
                    this.UpdateErrors();
                }

                // Runs whether or not validation is pushed, so IsEmpty tracks input even before
                // the first ForceValidation.
                this.RefreshIsEmpty();
            };
        }

        protected void RefreshIsEmpty()
        {
            // Uses IsNullOrEmpty, so a value of only spaces makes the form non-empty even though a
            // required field still counts it as missing.
            var empty = this.VisibleFields.All(f => string.IsNullOrEmpty(f.Value));
            if (this.isEmpty == empty)
            {
                return;
            }

            this.isEmpty = empty;
            this.RaisePropertyChanged(nameof(this.IsEmpty));
            // Raised only when the empty state flips, after the PropertyChanged for IsEmpty.
            if (this.IsEmptyChanged != null)
            {
                this.IsEmptyChanged(this, EventArgs.Empty);
            }
        }

        private IEnumerable<FormFieldViewModel> VisibleFields
        {
            get { return this.AllFields.Where(f => f.Visible); }
        }

        private void UpdateErrors()
        {
            // The form's errors are rebuilt from scratch each time, so a field that is now valid
            // drops out.
            this.ClearAllErrors();

            var fieldsWithErrors = this.VisibleFields.Where(f => f.ContainsErrors).ToList();
            foreach (var field in fieldsWithErrors)
            {
                // The form error is keyed by the field's FieldName (for example "Email"), and its
                // message is the field's own error on Value.
                this.SetError(field.FieldName, field[FormFieldViewModel.ValuePropertyName]);
            }

            var messages = new List<string>();
            if (this.shouldAggregateMissingRequiredFieldsErrors)
            {
                // For example, with two missing required fields and one other field in error,
                // aggregation gives "Please fill in all required fields." and then the other
                // field's message. Without aggregation there are three lines, each naming its
                // field.
                var missingFields = fieldsWithErrors.OfType<RequiredFormFieldViewModel>().Where(f => f.IsMissing).ToList();
                if (missingFields.Count > 0)
                {
                    messages.Add(MissingRequiredFieldsError);
                    fieldsWithErrors = fieldsWithErrors.Except(missingFields).ToList();
                }
            }

            messages.AddRange(fieldsWithErrors.Select(f => f[FormFieldViewModel.ValuePropertyName]));
            // With no errors this is an empty string, not null.
            this.Error = string.Join(Environment.NewLine, messages);
        }
    }
}
