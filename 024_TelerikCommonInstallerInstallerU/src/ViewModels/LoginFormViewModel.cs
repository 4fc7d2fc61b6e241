using System;
using System.Windows.Input;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Controls.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.ViewModels
{
	/// <summary>
	/// A View Model to contain the Login page logic.
	/// </summary>
	public class LoginFormViewModel : AuthenticationFormViewModel
	{
		private const bool RememberCredentialsDefaultValue = true;

		private readonly DelegateCommand openUriCommand;

		private bool shouldShowForgotPasswordOption;
		private bool isEmailReadonly;
		private bool areCredentialsRemembered;

		private bool rememberCredentials = RememberCredentialsDefaultValue;

		public LoginFormViewModel(bool shouldAggregateMissingRequiredFieldsErrors)
			: base(shouldAggregateMissingRequiredFieldsErrors)
		{
			this.openUriCommand = new DelegateCommand(this.OpenUri);

			this.isEmailReadonly = false;

			this.InitializePasswordField();
			this.ShouldPushValidationToUI = true;

			this.RefreshIsEmpty();
		}

		/// <summary>
		/// Gets a <see cref="FormFieldViewModel"/> that holds the Password value.
		/// </summary>
		public FormFieldViewModel PasswordField { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether the Remember Me option is checked.
		/// </summary>
		public bool RememberCredentials
		{
			get
			{
				return this.rememberCredentials;
			}

			set
			{
				if (this.rememberCredentials == value)
				{
					return;
				}

				this.rememberCredentials = value;
				this.RaisePropertyChanged(nameof(this.RememberCredentials));
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether there are remembered credentials.
		/// </summary>
		public bool AreCredentialsRemembered
		{
			get
			{
				return this.areCredentialsRemembered;
			}

			set
			{
				if (this.areCredentialsRemembered == value)
				{
					return;
				}

				this.areCredentialsRemembered = value;
				this.RaisePropertyChanged(nameof(this.AreCredentialsRemembered));
			}
		}

		/// <summary>
		/// Gets the Uri to the Forgot Email or Password page.
		/// </summary>
		public string ForgotEmailOrPasswordUri => TelerikWebsiteLinks.Instance.ForgotEmailOrPasswordUri;

		/// <summary>
		/// Gets the command exposed as open uri command for the Forgot Email or Password URI.
		/// </summary>
		public ICommand OpenUriCommand
		{
			get
			{
				return this.openUriCommand;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the Email field is readonly.
		/// </summary>
		public bool IsEmailReadonly
		{
			get
			{
				return this.isEmailReadonly;
			}

			set
			{
				if (this.isEmailReadonly == value)
				{
					return;
				}

				this.isEmailReadonly = value;
				this.RaisePropertyChanged(nameof(this.IsEmailReadonly));
			}
		}

		/// <summary>
		/// Gets or sets whether the "Forgot Email or Password" option should be shown.
		/// </summary>
		public bool ShouldShowForgotPasswordOption
		{
			get
			{
				return this.shouldShowForgotPasswordOption;
			}

			set
			{
				if (this.shouldShowForgotPasswordOption == value)
				{
					return;
				}

				this.shouldShowForgotPasswordOption = value;
				this.RaisePropertyChanged(nameof(this.ShouldShowForgotPasswordOption));
			}
		}

		private void InitializePasswordField()
		{
			this.PasswordField = new RequiredFormFieldViewModel(false, "Password");
			this.AllFields.Add(this.PasswordField);

			this.SubscribeForFieldValueChanged(this.PasswordField);
		}

		private void OpenUri(object param)
		{
			BrowserService.Instance.TryOpenUrl(this.ForgotEmailOrPasswordUri.ToString());
		}
	}
}
