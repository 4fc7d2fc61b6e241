/*
 * Extends the authentication form with five registration fields: first name, last name, phone,
 * company and country. An optional list of field names picks which fields are visible. Each field
 * is created, added to the inherited AllFields collection and subscribed for value changes. Only
 * after all five exist does the constructor turn on pushing validation to the UI and refresh the
 * empty state. The view model also offers the country names for selection and a command that opens
 * the privacy policy page in a browser.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Controls.ViewModels;
using Telerik.CommonInstaller.DataAccess;

namespace Telerik.CommonInstaller.InstallerUIBase.ViewModels
{
	public class RegistrationFormViewModel : AuthenticationFormViewModel
	{
		private const string FirstNameFieldName = "FirstName";
		private const string LastNameFieldName = "LastName";
		private const string CompanyFieldName = "Company";
		private const string PhoneFieldName = "Phone";
		private const string CountryFieldName = "Country";

        private readonly DelegateCommand checkPrivacyPolicyCommand;
        private readonly IList<string> fieldsList;

		/// <summary>
		/// Passes no field list, so every field is visible.
		/// </summary>
		public RegistrationFormViewModel(bool shouldAggregateMissingRequiredFieldsErrors) : this(shouldAggregateMissingRequiredFieldsErrors, null)
		{
		}

		public RegistrationFormViewModel(bool shouldAggregateMissingRequiredFieldsErrors, IList<string> fieldsList) : base(shouldAggregateMissingRequiredFieldsErrors)
		{
			this.fieldsList = fieldsList;

			// Copies the country names from CountryService into a new list for binding.
			Countries = new List<string>(CountryService.Countries.Values);
            checkPrivacyPolicyCommand = new DelegateCommand(ShowPrivacyPolicy);

			// Must come before RefreshIsEmpty so the refresh runs with all five fields already in
			// AllFields.
			InitializeFields();

			this.ShouldPushValidationToUI = true;

			this.RefreshIsEmpty();
		}

	    public FormFieldViewModel FirstNameField { get; private set; }

	    public FormFieldViewModel LastNameField { get; private set; }

	    public FormFieldViewModel PhoneField { get; private set; }

	    public FormFieldViewModel CompanyField { get; private set; }

	    public FormFieldViewModel CountryField { get; private set; }

	    public IList<string> Countries { get; private set; }

        public ICommand PPUriCommand
        {
            get { return this.checkPrivacyPolicyCommand; }
        }

        private string PrivacyPolicyUri
        {
            get { return TelerikWebsiteLinks.Instance.PrivacyPolicyUri; }
        }

        private void InitializeFields()
	    {
	        // The order of these calls sets the order of the fields in AllFields.
	        this.InitializeFirstNameField();
	        this.InitializeLastNameField();
	        this.InitializePhoneField();
	        this.InitializeCompanyField();
	        this.InitializeCountryField();
	    }

	    private void InitializeFirstNameField()
	    {
	        var isVisible = CheckFieldShouldBeVisible(FirstNameFieldName);
			this.FirstNameField = new RequiredFormFieldViewModel(isVisible, "First name");
			this.AllFields.Add(this.FirstNameField);
			this.SubscribeForFieldValueChanged(this.FirstNameField);
		}

		private void InitializeLastNameField()
		{
            var isVisible = CheckFieldShouldBeVisible(LastNameFieldName);
            this.LastNameField = new RequiredFormFieldViewModel(isVisible, "Last name");
			this.AllFields.Add(this.LastNameField);
			this.SubscribeForFieldValueChanged(this.LastNameField);
		}

		private void InitializePhoneField()
		{
            var isVisible = CheckFieldShouldBeVisible(PhoneFieldName);
            // Phone and country use their field-name constants as labels, while the other three
            // fields get separate display text.
            this.PhoneField = new RequiredFormFieldViewModel(isVisible, PhoneFieldName);
			this.AllFields.Add(this.PhoneField);
			this.SubscribeForFieldValueChanged(this.PhoneField);
		}

		private void InitializeCompanyField()
		{
            var isVisible = CheckFieldShouldBeVisible(CompanyFieldName);
            // Company is built as a CompanyFieldViewModel rather than a RequiredFormFieldViewModel
            // like the other four fields.
            this.CompanyField = new CompanyFieldViewModel(isVisible, "Company name");
			this.AllFields.Add(this.CompanyField);
		    this.SubscribeForFieldValueChanged(this.CompanyField);
		}

		private void InitializeCountryField()
		{
            var isVisible = CheckFieldShouldBeVisible(CountryFieldName);
            this.CountryField = new RequiredFormFieldViewModel(isVisible, CountryFieldName);
			this.AllFields.Add(this.CountryField);
			this.SubscribeForFieldValueChanged(this.CountryField);
		}

		/// <summary>
		/// A null or empty list makes every field visible; otherwise only names found by the list's
		/// Contains are shown. Example: a list holding FirstName and Country shows those two and
		/// hides last name, phone and company.
		/// </summary>
		private bool CheckFieldShouldBeVisible(string fieldName)
		{
		    var result = true;
		    if (this.fieldsList != null && this.fieldsList.Count > 0)
		    {
		        result = this.fieldsList.Contains(fieldName);
		    }

		    return result;
		}

        private void ShowPrivacyPolicy(object obj)
        {
            // The result of TryOpenUrl is ignored; the command does nothing else.
            var url = this.PrivacyPolicyUri;

            BrowserService.Instance.TryOpenUrl(url);
        }
	}
}
