/*
 * Holds the state behind a NuGet feed settings dialog. It keeps an editable username and password,
 * validates them as a pair through an ErrorContainer exposed via IDataErrorInfo, and drives
 * visibility flags for the credentials area and a two-step feed deletion. Deletion starts with
 * DeleteNuGetFeedCommand, which shows a warning. YesButtonClickedCommand then clears everything
 * and raises RequestFeedDeleted, while NoButtonClickedCommand restores the delete button. Changing
 * the username away from its initial value discards a password the user has not edited.
 * Afterwards, CheckShouldSetUpTelerikNuGetFeed tells the caller whether to configure the feed.
 */
namespace Telerik.CommonInstaller.ControlPanel.Dialogs.ViewModels
{
    using System;
    using System.Windows.Input;
    using global::Telerik.CommonInstaller.InstallerUIBase.Helpers;
    using global::Telerik.CommonInstaller.InstallerUIBase.ViewModels;

    public class NuGetSettingsViewModel : ViewModelBase, System.ComponentModel.IDataErrorInfo
    {
        private const string UsernamePropertyName = "Username";
        private const string PasswordPropertyName = "Password";
        private const string RequiredFieldFormatString = "{0} is required";

        private readonly DelegateCommand deleteNuGetFeedCommand;
        private readonly DelegateCommand yesButtonClickedCommand;
        private readonly DelegateCommand noButtonClickedCommand;

        /// <summary>
        /// Holds per-property validation messages. The indexer, Error and ContainsErrors all read
        /// from it, and only ValidateCredentilas writes to it.
        /// </summary>
        private readonly ErrorContainer errors = new ErrorContainer();
        /// <summary>
        /// Constructor values kept so edits can be detected: InvalidatePassword and
        /// CheckShouldSetUpTelerikNuGetFeed compare the current values against them.
        /// </summary>
        private readonly string initialUsername;
        private readonly string initialPassword;

        private string username;
        private string password;

        private bool setUpNuGetFeed;
        private bool telerikFeedAvailable;
        private bool credentialsVisible;
        private bool deleteFeedButtonVisible;
        private bool deleteFeedWarningVisible;
        private bool credentialsAvailable;
        private bool nugetConfigFileMissing;
        
        public NuGetSettingsViewModel(string username, string password, bool telerikFeedAvailable, bool nugetConfigFileMissing)
        {
            this.deleteNuGetFeedCommand = new DelegateCommand(this.DeleteNuGetFeed);
            this.yesButtonClickedCommand = new DelegateCommand(this.AcceptDeleteNuGetFeed);
            this.noButtonClickedCommand = new DelegateCommand(this.RefuseDeleteNuGetFeed);

            this.initialUsername = username;
            this.initialPassword = password;

            this.telerikFeedAvailable = telerikFeedAvailable;

            // Fields are assigned directly rather than through the setters, so loading the initial
            // credentials runs no validation, trimming or password clearing.
            this.username = this.initialUsername;
            this.password = this.initialPassword;

            this.nugetConfigFileMissing = nugetConfigFileMissing;

            // The credentials area and the delete button start visible only when a feed already
            // exists, and the deletion warning always starts hidden.
            this.CredentialsVisible = this.telerikFeedAvailable;
            this.CredentialsAvailable = string.IsNullOrEmpty(username);
            this.DeleteFeedButtonVisible = this.telerikFeedAvailable;
            this.DeleteFeedWarningVisible = false;
        }

        /// <summary>
        /// Raised by AcceptDeleteNuGetFeed after all credentials and flags have been cleared.
        /// </summary>
        public event EventHandler RequestFeedDeleted;

        public ICommand DeleteNuGetFeedCommand
        {
            get
            {
                return this.deleteNuGetFeedCommand;
            }
        }

        public ICommand YesButtonClickedCommand
        {
            get
            {
                return this.yesButtonClickedCommand;
            }
        }

        public ICommand NoButtonClickedCommand
        {
            get
            {
                return this.noButtonClickedCommand;
            }
        }

        public string Username
        {
            get
            {
                return this.username;
            }
            set
            {
                if (this.username == value)
                {
                    return;
                }

                // The value must not be null, because Trim is called on it. InvalidatePassword
                // runs after the new username is stored, so it compares the edited value against
                // the initial one.
                this.username = value.Trim();
                this.InvalidatePassword();
                this.ValidateCredentilas();
                this.RaisePropertyChanged(UsernamePropertyName);
            }
        }

        public string Password
        {
            get
            {
                return this.password;
            }

            set
            {
                if (this.password == value)
                {
                    return;
                }

                this.password = value;
                this.ValidateCredentilas();
                this.RaisePropertyChanged(PasswordPropertyName);
            }
        }

        public bool CredentialsVisible
        {
            get
            {
                return this.credentialsVisible;
            }

            // These flag setters raise PropertyChanged even when the value is unchanged, so
            // assigning the same value still refreshes bindings.
            set
            {
                if (this.credentialsVisible != value)
                {
                    this.credentialsVisible = value;
                }

                this.RaisePropertyChanged("CredentialsVisible");
            }
        }

        public bool CredentialsAvailable
        {
            get
            {
                return this.credentialsAvailable;
            }

            set
            {
                if (this.credentialsAvailable != value)
                {
                    this.credentialsAvailable = value;
                }

                this.RaisePropertyChanged("CredentialsAvailable");
            }
        }

        public bool SetUpNuGetFeed
        {
            get
            {
                return this.setUpNuGetFeed;
            }

            set
            {
                if (this.setUpNuGetFeed != value)
                {
                    this.setUpNuGetFeed = value;
                    // Ticking the setup option shows the credentials area, and unticking it hides
                    // the area.
                    this.CredentialsVisible = value;
                }

                this.RaisePropertyChanged("SetUpNuGetFeed");
                this.RaisePropertyChanged("CredentialsVisible");
            }
        }

        public bool TelerikFeedAvailable
        {
            get
            {
                return this.telerikFeedAvailable;
            }

            set
            {
                if (this.telerikFeedAvailable != value)
                {
                    this.telerikFeedAvailable = value;
                }

                this.RaisePropertyChanged("TelerikFeedAvailable");
            }
        }

        public bool DeleteFeedButtonVisible
        {
            get
            {
                return this.deleteFeedButtonVisible;
            }

            set
            {
                if (this.deleteFeedButtonVisible != value)
                {
                    this.deleteFeedButtonVisible = value;
                }

                this.RaisePropertyChanged("DeleteFeedButtonVisible");
            }
        }

        public bool DeleteFeedWarningVisible
        {
            get
            {
                return this.deleteFeedWarningVisible;
            }

            set
            {
                if (this.deleteFeedWarningVisible != value)
                {
                    this.deleteFeedWarningVisible = value;
                }

                this.RaisePropertyChanged("DeleteFeedWarningVisible");
            }
        }

        public bool ContainsErrors
        {
            get
            {
                return this.errors.ContainsErrors;
            }
        }

        public bool ConfigFileMissing
        {
            get
            {
                return this.nugetConfigFileMissing;
            }
        }

        public string Error
        {
            get
            {
                return this.errors.GetErrorSummary();
            }
        }

        /// <summary>
        /// WPF binding calls this with a property name such as "Username". While both fields are
        /// empty no message is returned, so an untouched or fully cleared form displays no errors.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (string.IsNullOrEmpty(this.Password) && string.IsNullOrEmpty(this.Username))
                {
                    return string.Empty;
                }

                return this.errors.GetError(columnName);
            }
        }

        /// <summary>
        /// Returns true when the user asked to set up the feed or the password differs from its
        /// initial value. For example, with an initial password "pw1", a username edit that empties
        /// the password also yields true. If the initial password was empty, that edit does not
        /// count.
        /// </summary>
        public bool CheckShouldSetUpTelerikNuGetFeed()
        {
            return this.SetUpNuGetFeed || this.password != this.initialPassword;
        }

        protected void OnRequestFeedDeleted()
        {
            if (this.RequestFeedDeleted != null)
            {
                this.RequestFeedDeleted(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Treats the two fields as a pair. Both empty or both filled is valid and clears both
        /// errors. Otherwise only the first empty field, username before password, gets a required
        /// error. For example, username "u" with an empty password sets "Password is required".
        /// </summary>
        private void ValidateCredentilas()
        {
            if (string.IsNullOrEmpty(this.username) && string.IsNullOrEmpty(this.password)
                || (!string.IsNullOrEmpty(this.username) && !string.IsNullOrEmpty(this.password)))
            {
                this.errors.ClearError(UsernamePropertyName);
                this.errors.ClearError(PasswordPropertyName);

                // Both properties are re-raised so the bound fields re-query the indexer and drop
                // any error display.
                this.RaisePropertyChanged(UsernamePropertyName);
                this.RaisePropertyChanged(PasswordPropertyName);
                return;
            }

            if (string.IsNullOrEmpty(this.username))
            {
                this.errors.SetError(UsernamePropertyName, string.Format(RequiredFieldFormatString, UsernamePropertyName));
                this.RaisePropertyChanged(UsernamePropertyName);
                return;
            }

            if (string.IsNullOrEmpty(this.password))
            {
                this.errors.SetError(PasswordPropertyName, string.Format(RequiredFieldFormatString, PasswordPropertyName));
                this.RaisePropertyChanged(PasswordPropertyName);
                return;
            }
        }

        private void InvalidatePassword()
        {
            // Example: with initial "user1"/"pw1", typing "user2" while the password is still
            // "pw1" empties it through the Password setter, which then flags "Password is
            // required". Once the user has typed a different password, it is left alone.
            if (this.username != this.initialUsername && this.password == this.initialPassword)
            {
                this.Password = string.Empty;
            }
        }

        /// <summary>
        /// First step of deletion: swaps the delete button for the confirmation warning. Nothing is
        /// removed yet.
        /// </summary>
        private void DeleteNuGetFeed(object param)
        {
            this.DeleteFeedButtonVisible = false;
            this.DeleteFeedWarningVisible = true;
        }

        private void AcceptDeleteNuGetFeed(object param)
        {
            this.DeleteFeedButtonVisible = false;
            this.DeleteFeedWarningVisible = false;
            this.CredentialsVisible = false;
            this.TelerikFeedAvailable = false;

            // Username is cleared before Password, so InvalidatePassword may already have emptied
            // the password, making the next assignment a no-op. Validation with both fields empty
            // then clears any errors.
            this.Username = string.Empty;
            this.Password = string.Empty;

            // The event fires last, so handlers observe the fully cleared state.
            this.OnRequestFeedDeleted();
        }

        private void RefuseDeleteNuGetFeed(object param)
        {
            // Cancelling restores the delete button and hides the warning, leaving the credentials
            // untouched.
            this.DeleteFeedButtonVisible = true;
            this.DeleteFeedWarningVisible = false;
        }
    }
}
