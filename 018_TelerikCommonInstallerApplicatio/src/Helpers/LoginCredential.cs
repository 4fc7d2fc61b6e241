/*
 * Read-only pair of an email and a flag for whether a hash is remembered, both fixed at
 * construction.
 */
namespace Telerik.CommonInstaller.Application.Helpers
{
    public class LoginCredential
    {
        public LoginCredential(string email, bool isRemembered)
        {
            Email = email;
            IsHashRemembered = isRemembered;
        }

        public string Email { get; private set; }

        public bool IsHashRemembered { get; private set; }
    }
}
