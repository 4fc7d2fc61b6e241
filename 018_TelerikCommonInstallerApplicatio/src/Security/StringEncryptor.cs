/*
 * Encrypts and decrypts strings with Windows DPAPI in current-user scope, converting text through
 * the given encoding and carrying the ciphertext as Base64. Decryption needs the same encoding and
 * entropy used to encrypt, and only the same Windows user can decrypt. Any failure, including null
 * input, is rethrown as InvalidOperationException with the original exception as its inner
 * exception.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Telerik.CommonInstaller.Application.Security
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
                byte[] userDataBytes = this.encoding.GetBytes(userData);

                // Null entropy means no extra entropy is used.
                byte[] encryptedUserBytes = ProtectedData.Protect(userDataBytes, entropy, DataProtectionScope.CurrentUser);

                string result = Convert.ToBase64String(encryptedUserBytes);

                return result;
            }
            catch (Exception exception)
            {
                throw new InvalidOperationException("Password encryption failed.", exception);
            }
        }

        public string Decrypt(string encryptedData, byte[] entropy = null)
        {
            try
            {
                // A string that is not valid Base64 throws FormatException here, which is reported
                // as a decryption failure.
                byte[] encryptedUserDataBytes = Convert.FromBase64String(encryptedData);

                byte[] decryptedUserDataBytes = ProtectedData.Unprotect(encryptedUserDataBytes, entropy, DataProtectionScope.CurrentUser);

                string result = this.encoding.GetString(decryptedUserDataBytes);

                return result;
            }
            catch (Exception exception)
            {
                throw new InvalidOperationException("Password decryption failed.", exception);
            }
        }
    }
}
