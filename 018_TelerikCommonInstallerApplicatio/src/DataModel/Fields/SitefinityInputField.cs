/*
 * Builds the installer argument string for a Sitefinity product field. The constructor sets trial
 * mode and the "PU" edition, SetCredentials stores the email and a protected form of the password,
 * and GetArguments writes these values and the fixed short name into an ArgumentsContainer and
 * returns its string form. The email and password entries stay null unless SetCredentials is
 * called before GetArguments.
 */
using Telerik.CommonInstaller.DataModels.Installation;
using Telerik.CommonInstaller.Installation.Helpers;
using System.Security.Cryptography;
using System.Text;
using System;

namespace Telerik.CommonInstaller.Application.DataModel.Fields
{

    public class SitefinityInputField : Field
    {
        #region Fields

        private const string SitefinityShortName = "Sitefinity";

        private string userEmail;
        private string userPassword;

        #endregion

        #region Constructors
        public SitefinityInputField(SitefinityInputFieldInfo fieldInfo)
            : base(fieldInfo)
        {
            this.SitefinityEdition = "PU";
            this.IsTrial = true;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Skips the entry only when the key is null or empty; a null value is still assigned.
        /// </summary>
        private static void TrySetValue(string propertyName, string value, ArgumentsContainer container)
        {
            if (String.IsNullOrEmpty(propertyName))
            {
                return;
            }

            container[propertyName] = value;
        }

        #endregion

        #region Public properties

        public bool IsTrial { get; set; }

        public string SitefinityEdition { get; set; }

        public override string GetArguments()
        {
            var container = new ArgumentsContainer();

            // Convert.ToString on a bool yields "True" or "False".
            TrySetValue("ISTRIAL", Convert.ToString(this.IsTrial), container);
            TrySetValue("PRODUCTSHORTNAME", SitefinityShortName, container);
            TrySetValue("SITEFINITYEDITION", this.SitefinityEdition, container);
            TrySetValue("USEREMAIL", this.userEmail, container);
            TrySetValue("USERPASSWORD", this.userPassword, container);

            return container.ToString();
        }

        /// <summary>
        /// Only the protected Base64 form of the password is kept, never the plain text.
        /// </summary>
        public void SetCredentials(string email, string password)
        {
            this.userEmail = email;
            this.userPassword = this.EncryptPassword(email, password);
        }

        public string EncryptPassword(string email, string password)
        {
            // The entropy is the email followed by the current year's digits. Unprotecting
            // therefore needs the same email and the same year string, and the CurrentUser scope
            // also ties it to the same Windows user account.
            byte[] additionalEntropy = Encoding.UTF8.GetBytes(email + DateTime.Now.Year.ToString());
            byte[] data = Encoding.UTF8.GetBytes(password);
            byte[] encryptedData = ProtectedData.Protect(data, additionalEntropy, DataProtectionScope.CurrentUser);
            string encryptedValue = Convert.ToBase64String(encryptedData);
            return encryptedValue;

        }
        #endregion

    }
}
