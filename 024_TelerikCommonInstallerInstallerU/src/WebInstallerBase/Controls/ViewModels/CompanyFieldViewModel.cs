/*
 * Adds two checks to the required-field validation of a company field: a 255-character limit and a
 * ban on '<' and '>'.
 */
using System;

namespace Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Controls.ViewModels
{
    public class CompanyFieldViewModel : RequiredFormFieldViewModel
    {
        private const string TooLongFieldErrorFormatString = "{0} is too long";
        private const string SpecialCharactersErrorFormatString = "{0} has special characters";

        public CompanyFieldViewModel(bool visible, string fieldName)
            : base(visible, fieldName)
        {
        }

        public override void Validate()
        {
            base.Validate();

            // Stops when base validation has already set an error, so the extra checks run only on
            // a value that passed it.
            if (this.ContainsErrors)
            {
                return;
            }

            if (this.Value.Length > 255)
            {
                this.SetError(ValuePropertyName, string.Format(TooLongFieldErrorFormatString, this.FieldName));
            }

            // This check does not depend on the length check. A value that is too long and also
            // contains angle brackets gets two SetError calls on the same property, the
            // special-character one last.
            if (this.Value.Contains("<") || this.Value.Contains(">"))
            {
                this.SetError(ValuePropertyName, string.Format(SpecialCharactersErrorFormatString, this.FieldName));
            }
        }
    }
}
