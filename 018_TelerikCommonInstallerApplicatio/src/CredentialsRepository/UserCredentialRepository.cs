/*
 * Wraps SingleSignOnHelper's saved account info behind IUserCredentialRepository, so saving,
 * clearing and loading the mail and token all pass straight through to that helper.
 */
using Telerik.CommonInstaller.Application.Services;
using Telerik.StandaloneUtils;
using Telerik.WebSite.DataContracts;

namespace Telerik.CommonInstaller.Application.CredentialsRepository
{
	internal class UserCredentialRepository : IUserCredentialRepository
	{
		#region IUserCredentialRepository Members

		public void ClearCredential()
		{
			SingleSignOnHelper.ClearSavedInfo();
		}

		public void SetCredential(string mail, string token)
		{
			SingleSignOnHelper.SaveInfo(mail, token);
		}

		public UserCredential GetCredential()
		{
			AccountInfo info = SingleSignOnHelper.LoadInfo();
			// The stored mail becomes the credential's Name and the stored token its HashedKey,
			// mirroring the argument order of SetCredential.
			return new UserCredential() { Name = info.Mail, HashedKey = info.Token };
		}

		#endregion
	}

	internal interface IUserCredentialRepository
	{
		void ClearCredential();
		void SetCredential(string mail, string token);
		UserCredential GetCredential();
	}
}
