/*
 * A form field that must not be left empty.
 */
namespace Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Controls.ViewModels
{
    public class RequiredFormFieldViewModel : FormFieldViewModel
    {
        private const string RequiredFieldErrorFormatString = "{0} is required";

        public RequiredFormFieldViewModel(bool visible, string fieldName)
            : base(visible, fieldName)
        {
        }

        public bool IsMissing
        {
            get { return string.IsNullOrWhiteSpace(this.Value); }
        }

        /// <summary>
        /// The base call clears the earlier error first, so a field that is filled in loses its
        /// message. Whitespace-only counts as missing; for FieldName "Email" the message is "Email
        /// is required".
        /// </summary>
        public override void Validate()
        {
            base.Validate();

            if (this.IsMissing)
            {
                this.SetError(ValuePropertyName, string.Format(RequiredFieldErrorFormatString, this.FieldName));
            }
        }
    }
}
