/*
 * The proxy part of the options: the system (Internet Explorer) settings, or a proxy address and
 * port with optional credentials. Errors reach the view while a value changes only when the
 * section is built to push them; ForceValidation always checks every value.
 */
using System;
using System.Net;
using Telerik.CommonInstaller.Application.Helpers;

namespace Telerik.CommonInstaller.InstallerUIBase.ViewModels
{
    public class ProxySettingsSectionViewModel : ViewModelBase
    {
        private const string ProxyPropertyName = "Proxy";
        private const string PortPropertyName = "Port";
        private const string UsernamePropertyName = "Username";

        /// <summary>
        /// Starts from the constructor argument. Once ForceValidation sets it, every later change
        /// validates too, and Reset does not turn it off again.
        /// </summary>
        private bool shouldPushValidationToUI;
        private bool useIESettings;
        private string proxy;
        private string port;
        private bool proxyAuthenticationRequired;
        private string username;
        private string password;

        public ProxySettingsSectionViewModel(bool shouldPushValidationToUI)
        {
            this.shouldPushValidationToUI = shouldPushValidationToUI;
        }

        public bool UseIESettings
        {
            get { return this.useIESettings; }
            // Each setter stores the value before OnValueChanged runs, so validation sees the new
            // value.
            set { this.useIESettings = value; this.OnValueChanged(); }
        }

        public string Proxy
        {
            get { return this.proxy; }
            set { this.proxy = value; this.OnValueChanged(); }
        }

        public string Port
        {
            get { return this.port; }
            set { this.port = value; this.OnValueChanged(); }
        }

        public bool ProxyAuthenticationRequired
        {
            get { return this.proxyAuthenticationRequired; }
            set { this.proxyAuthenticationRequired = value; this.OnValueChanged(); }
        }

        public string Username
        {
            get { return this.username; }
            set { this.username = value; this.OnValueChanged(); }
        }

        public string Password
        {
            get { return this.password; }
            set { this.password = value; this.OnValueChanged(); }
        }

        /// <summary>
        /// Writes the fields directly rather than through the setters, so no validation runs per
        /// field. A single empty-name notification then refreshes every binding.
        /// </summary>
        public void Reset()
        {
            this.useIESettings = false;
            this.proxy = null;
            this.port = null;
            this.proxyAuthenticationRequired = false;
            this.username = null;
            this.password = null;
            this.ClearAllErrors();
            this.RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Turns on pushing for the rest of this object's life, validates now, and refreshes all
        /// bindings so the errors appear.
        /// </summary>
        public void ForceValidation()
        {
            this.shouldPushValidationToUI = true;
            this.Validate();
            this.RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// No proxy address means a direct connection: the proxy is null and that is no error.
        /// </summary>
        public bool TryCreateWebProxy(out WebProxy webProxy)
        {
            webProxy = null;
            // Validates whatever the push flag is, so an error blocks creation even when the view
            // has not shown it yet.
            this.Validate();
            if (this.ContainsErrors)
            {
                return false;
            }

            if (string.IsNullOrEmpty(this.Proxy))
            {
                return true;
            }

            try
            {
                webProxy = ProxyHelper.CreateWebProxy(this.Proxy, int.Parse(this.Port), this.ProxyAuthenticationRequired, this.Username, this.Password);
                return true;
            }
            catch (UriFormatException)
            {
                // The address failed inside ProxyHelper even though validation passed. It becomes
                // an error on Proxy, raised on its own, and webProxy stays null.
                this.SetError(ProxyPropertyName, "The proxy address is not valid.");
                this.RaisePropertyChanged(ProxyPropertyName);
                return false;
            }
        }

        /// <summary>
        /// With pushing off, errors stay as the last Validate left them. The empty-name
        /// notification still refreshes every bound property.
        /// </summary>
        private void OnValueChanged()
        {
            if (this.shouldPushValidationToUI)
            {
                this.Validate();
            }

            this.RaisePropertyChanged(string.Empty);
        }

        private void Validate()
        {
            // Clearing first means each run reports only current problems. With IE settings or no
            // proxy address, nothing is checked and no error remains.
            this.ClearAllErrors();
            if (this.UseIESettings || string.IsNullOrEmpty(this.Proxy))
            {
                return;
            }

            int portNumber;
            // TryParse fails on null, empty or non-numeric text. For example, "8080" passes, "0"
            // and "70000" fail the range check, and "abc" fails to parse; all get the same
            // message.
            if (!int.TryParse(this.Port, out portNumber) || portNumber < 1 || portNumber > 65535)
            {
                this.SetError(PortPropertyName, "Please enter a port number between 1 and 65535.");
            }

            // Only a missing user name is an error when authentication is required. An empty
            // password is never flagged.
            if (this.ProxyAuthenticationRequired && string.IsNullOrEmpty(this.Username))
            {
                this.SetError(UsernamePropertyName, "Please enter the user name for the proxy.");
            }
        }
    }
}
