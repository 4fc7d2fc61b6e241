/*
 * Adapts the static SingleSignOnHelper to the ISingleSignOnHelper interface. It turns the loaded
 * account info into a UserCredential that is marked remembered only when a token is present.
 */
using Telerik.StandaloneUtils;
using Telerik.WebSite.DataContracts;

namespace Telerik.CommonInstaller.Application.Helpers
{
    internal class UserCredentialRepository : ISingleSignOnHelper
    {
        public void ClearSavedInfo()
        {
            SingleSignOnHelper.ClearSavedInfo();
        }

        public void SaveInfo(string mail, string token)
        {
            SingleSignOnHelper.SaveInfo(mail, token);
        }

        /// <summary>
        /// Returns a credential object even when the mail is empty. AuthenticationDataHelper treats
        /// an empty name as no login.
        /// </summary>
        public UserCredential LoadInfo()
        {
            AccountInfo accountInfo = SingleSignOnHelper.LoadInfo();
            bool isRemembered = !string.IsNullOrEmpty(accountInfo.Token);

            UserCredential userCredential = new UserCredential()
            {
                Name = accountInfo.Mail,
                HashedKey = accountInfo.Token,
                IsRemembered = isRemembered
            };

            return userCredential;
        }
    }
}
