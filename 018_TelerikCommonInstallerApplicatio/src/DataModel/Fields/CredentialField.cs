/*
 * Turns a credential field into installer command-line arguments: the constructor copies the two
 * property names from its CredentialFieldInfo, and GetArguments pairs them with the user
 * credential currently held by AuthenticationService.
 */
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.DataModels.Installation;

namespace Telerik.CommonInstaller.Application.DataModel.Fields
{
	public class CredentialField : Field
	{
		public CredentialField(CredentialFieldInfo fieldInfo) : base(fieldInfo)
		{
			UsernameProperty = fieldInfo.UsernameProperty;
			CredentialProperty = fieldInfo.CredentialProperty;
		}

		public string UsernameProperty { get; private set; }
		public string CredentialProperty { get; private set; }

		public override string GetArguments()
		{
			// With property names USER and KEY, this yields USER="name" KEY="hashedkey", each
			// value wrapped in double quotes.
			return string.Format("{0}=\"{1}\" {2}=\"{3}\"", UsernameProperty,
				AuthenticationService.Instance.CurrentUserCredential.Name, CredentialProperty,
				AuthenticationService.Instance.CurrentUserCredential.HashedKey);
		}
	}
}
