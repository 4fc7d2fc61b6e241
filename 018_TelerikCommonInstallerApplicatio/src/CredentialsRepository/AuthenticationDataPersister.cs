/*
 * Stores login data as four separately encrypted string values under the current user's registry
 * key: access token, refresh token, user id and email. Every read or write reopens the key,
 * encrypts or decrypts one value with the shared entropy bytes, and treats a missing key or value
 * as null. ReadLoginDataNew returns data only when all four values exist. ClearLoginDataNew
 * overwrites three of them and leaves the email in place, so ReadUserEmail still returns the last
 * saved email after a clear.
 */
using Telerik.CommonInstaller.Application.Encryption;
using Telerik.CommonInstaller.SystemWrappers.Registry;
using Telerik.CommonInstaller.SystemWrappers.Registry.Interfaces;
using Telerik.REST.Client.Models;

namespace Telerik.CommonInstaller.Application.CredentialsRepository
{
    using System.Text;

    internal class AuthenticationDataPersister : IAuthenticationDataPersister
    {
        private const string TelerikRegistryKeyName = "Software\\Telerik";
        private const string AccessTokenValueName = "AccessToken";
        private const string RefreshTokenValueName = "RefreshToken";
        private const string UserEmailValueName = "Email";
        private const string UserIdValueName = "UserId";

        private readonly IRegistryOperator registryOperator;
        private readonly IStringEncryptor stringEncryptor;
        
        /// <summary>
        /// The default encryptor is given UTF-16 encoding, the same encoding used to build the
        /// entropy bytes.
        /// </summary>
        public AuthenticationDataPersister()
            : this(new RegistryOperator(), new StringEncryptor(Encoding.Unicode))
        {
        }

        private readonly byte[] entropy = Encoding.Unicode.GetBytes("<ENTROPY_PLACEHOLDER>");

        public AuthenticationDataPersister(IRegistryOperator registryOperator, IStringEncryptor stringEncryptor)
        {
            this.registryOperator = registryOperator;
            this.stringEncryptor = stringEncryptor;
        }
        
        /// <summary>
        /// User id and email are written only when UserInfo is present; otherwise any values from
        /// an earlier save stay, and ReadLoginDataNew combines them with the new tokens. On a key
        /// with no earlier user data, a save without UserInfo makes ReadLoginDataNew return null.
        /// </summary>
        public void SaveLoginDataNew(AccessToken accessToken)
        {
            this.SetRegisryValue(AccessTokenValueName, accessToken.Token);
            this.SetRegisryValue(RefreshTokenValueName, accessToken.RefreshToken);
            if (accessToken.UserInfo != null)
            {
                this.SetRegisryValue(UserIdValueName, accessToken.UserInfo.Id);
                this.SetRegisryValue(UserEmailValueName, accessToken.UserInfo.Email);
            }
        }

        /// <summary>
        /// Checks the values in order and stops at the first missing one; each lookup opens the key
        /// again and decrypts only that value.
        /// </summary>
        public AccessToken ReadLoginDataNew()
        {
            var accessToken = this.GetRegistryValue(AccessTokenValueName);
            if (accessToken == null)
            {
                return null;
            }

            var refreshToken = this.GetRegistryValue(RefreshTokenValueName);
            if (refreshToken == null)
            {
                return null;
            }

            var userId = this.GetRegistryValue(UserIdValueName);
            if (userId == null)
            {
                return null;
            }

            var email = this.GetRegistryValue(UserEmailValueName);
            if (email == null)
            {
                return null;
            }

            var result = new AccessToken()
            {
                Token = accessToken,
                RefreshToken = refreshToken,
                UserInfo = new UserInfo
                {
                    Id = userId,
                    Email = email
                }
            };

            return result;
        }

        /// <summary>
        /// Values are overwritten with encrypted empty strings rather than deleted, and the email
        /// value is not touched.
        /// </summary>
        public void ClearLoginDataNew()
        {
            this.SetRegisryValue(AccessTokenValueName, string.Empty);
            this.SetRegisryValue(RefreshTokenValueName, string.Empty);
            this.SetRegisryValue(UserIdValueName, string.Empty);
        }

        public string ReadUserEmail()
        {
            return this.GetRegistryValue(UserEmailValueName);
        }

        /// <summary>
        /// If encryption returns null, nothing is written and the previous value under that name
        /// stays.
        /// </summary>
        private void SetRegisryValue(string valueName, string value)
        {
            var registryKey = this.registryOperator.CreateRegistryKey(RegistryRoot.CurrentUser, RegistryPlatform.Default, TelerikRegistryKeyName);
            var encryptedValue = this.stringEncryptor.Encrypt(value, this.entropy);
            if (encryptedValue != null)
            {
                registryKey.SetValue(valueName, encryptedValue);
            }
        }

        /// <summary>
        /// Returns null when the key is missing or the value is absent or not a string; otherwise
        /// returns the decrypted text.
        /// </summary>
        private string GetRegistryValue(string valueName)
        {
            var registryKey = this.registryOperator.OpenRegistryKey(RegistryRoot.CurrentUser, RegistryPlatform.Default, TelerikRegistryKeyName, false);
            if (registryKey == null)
            {
                return null;
            }

            var encryptedValue = registryKey.GetValue(valueName) as string;
            if (encryptedValue == null)
            {
                return null;
            }

            return this.stringEncryptor.Decrypt(encryptedValue, this.entropy);
        }
    }
}
