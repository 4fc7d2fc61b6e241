/*
 * One text field of a sign-in or registration form. Validate sets or clears the error on Value;
 * a plain field accepts any value.
 */
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Controls.ViewModels
{
    public class FormFieldViewModel : ViewModelBase
    {
        public const string ValuePropertyName = "Value";

        private string value;

        public FormFieldViewModel(bool visible, string fieldName)
        {
            this.Visible = visible;
            this.FieldName = fieldName;
        }

        public string FieldName { get; private set; }

        public bool Visible { get; private set; }

        public string Value
        {
            get
            {
                return this.value;
            }

            set
            {
                if (this.value == value)
                {
                    return;
                }

                this.value = value;
                this.RaisePropertyChanged(ValuePropertyName);
            }
        }

        public virtual void Validate()
        {
            this.ClearError(ValuePropertyName);
        }
    }
}
