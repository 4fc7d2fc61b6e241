/*
 * Serializable dictionary from string keys to bool flags, adding no members of its own.
 */
using Telerik.CommonInstaller.Application.Helpers;

namespace Telerik.CommonInstaller.Application.Privacy
{
    public class AccountsPrivacyAgreementConsentDictionary : SerializableDictionary<string, bool>
    {
    }
}
