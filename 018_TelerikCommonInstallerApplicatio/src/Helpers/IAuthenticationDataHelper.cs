using System;

namespace Telerik.CommonInstaller.Application.Helpers
{
	/// <summary>
	/// Stores and clears the login and registration data kept on this machine.
	/// </summary>
	public interface IAuthenticationDataHelper
	{
		/// <summary>
		/// Saves the login data.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">Thrown when the storage password is invalid.</exception>
		/// <remarks>The current storage password will be used for encryption.</remarks>
		void SaveLoginData(string username, string cookie);

		/// <summary>
		/// Removes the stored login data.
		/// </summary>
		void ClearLoginData();

		/// <summary>
		/// Saves registration data.
		/// </summary>
		/// <remarks>The storage password will be generated and stored locally for encryption.</remarks>
		void SaveRegistrationData(string username, string cookie);

		/// <summary>
		/// Returns the email address from the most recent stored registration.
		/// </summary>
		string ReadLastRegistrationEmail();

		void ClearRegistrationData();
	}
}
