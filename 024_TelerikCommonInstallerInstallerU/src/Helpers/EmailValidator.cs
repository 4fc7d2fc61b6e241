/*
 * Whether a text is an e-mail address: a name, one @ and a domain with a dot, without spaces.
 */
using System.Text.RegularExpressions;

namespace Telerik.CommonInstaller.InstallerUIBase.Helpers
{
    public static class EmailValidator
    {
        private static readonly Regex EmailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.Compiled);

        public static bool CheckValidEmail(string email)
        {
            return email != null && EmailRegex.IsMatch(email.Trim());
        }
    }
}
