/*
 * Encrypts and decrypts strings for the current Windows user with the data protection API, which
 * is what ProtectedData calls. The text is turned into bytes with the given encoding and stored as
 * Base64. Any failure, including bad Base64 or a different user or entropy, makes either method
 * return null instead of throwing.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Telerik.CommonInstaller.Application.Encryption
{
    public class StringEncryptor : IStringEncryptor
    {
        private readonly Encoding encoding;

        public StringEncryptor(Encoding encoding)
        {
            this.encoding = encoding;
        }

        public string Encrypt(string userData, byte[] entropy = null)
        {
            try
            {
                var userDataBytes = encoding.GetBytes(userData);
                // The entropy passed here must be passed again to Decrypt, or unprotecting fails
                // and Decrypt returns null.
                var encrypted = ProtectedData.Protect(userDataBytes, entropy, DataProtectionScope.CurrentUser);
                return Convert.ToBase64String(encrypted);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public string Decrypt(string encryptedData, byte[] entropy = null)
        {
            try
            {
                // Input that is not valid Base64 throws here and is turned into a null result by
                // the catch below.
                var userDataBytes = Convert.FromBase64String(encryptedData);

                var decrypted = ProtectedData.Unprotect(userDataBytes, entropy, DataProtectionScope.CurrentUser);
                return encoding.GetString(decrypted);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
