/*
 * Encrypts a password for the current Windows user, using the email plus the current year as extra
 * entropy. The default constructor uses a UTF-8 StringEncryptor.
 */
using System;
using System.Text;

namespace Telerik.CommonInstaller.Application.Security
{
    public class SitefinityPasswordEncryptor : ISitefinityPasswordEncryptor
    {
        private const string NullArgumentErrorMessage = "The {0} argument cannot be null.";

        private readonly IStringEncryptor stringEncryptor;

        public SitefinityPasswordEncryptor()
            : this(new StringEncryptor(Encoding.UTF8))
        {
        }

        public SitefinityPasswordEncryptor(IStringEncryptor stringEncryptor)
        {
            this.stringEncryptor = stringEncryptor;
        }

        public string GetEncryptedPassword(string password, string email)
        {
            // Empty strings are rejected as well as null.
            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentException(string.Format(NullArgumentErrorMessage, "password"));
            }

            if (string.IsNullOrEmpty(email))
            {
                throw new ArgumentException(string.Format(NullArgumentErrorMessage, "email"));
            }

            // The entropy is the UTF-8 bytes of the email followed by the four digits of the
            // current year. Decrypting therefore needs the same email and the same calendar year,
            // or the call fails.
            string yearSalt = DateTime.Now.Year.ToString();
            byte[] entropy = Encoding.UTF8.GetBytes(email + yearSalt);

            string encryptedPassword = stringEncryptor.Encrypt(password, entropy);

            return encryptedPassword;
        }
    }
}
