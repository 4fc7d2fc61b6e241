using System.Web.Security;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public class PasswordHelper
    {
        /// <summary>
        /// Returns a constant prefix followed by a 7-character Membership.GeneratePassword result
        /// that has at least 4 non-alphanumeric characters.
        /// </summary>
        public static string GeneratePassword()
        {
            return "|{!]*}|" + Membership.GeneratePassword(7, 4);
        }
    }
}
