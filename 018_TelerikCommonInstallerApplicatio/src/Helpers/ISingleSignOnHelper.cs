/*
 * Contract for clearing and saving single sign-on mail and token.
 */
namespace Telerik.CommonInstaller.Application.Helpers
{
	internal interface ISingleSignOnHelper
	{
		void ClearSavedInfo();

		void SaveInfo(string mail, string token);
	}
}
