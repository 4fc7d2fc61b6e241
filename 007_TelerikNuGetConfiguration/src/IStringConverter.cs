/*
 * Contract for converting between string and SecureString, and for wiping a string.
 */
using System.Security;

namespace Telerik.NuGet.Configuration
{
    public interface IStringConverter
    {
        string SecureStringToString(SecureString secureString);
        SecureString ToSecureString(string input, bool clearInput = false);
        void ClearString(string input);
    }
}
