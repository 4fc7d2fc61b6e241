/*
 * Keeps an access token and a refresh token in the current user's registry key, each encrypted
 * through the injected IStringEncryptor with the same entropy bytes. Every call reopens the key.
 * Reads return null unless the key and both values exist, and clearing overwrites both values with
 * encrypted empty strings instead of deleting them. The key and value names and the entropy string
 * match AuthenticationDataPersister, so both classes work on the same stored tokens.
 */
using System.Text;
using Telerik.CommonInstaller.Application.Encryption;
using Telerik.CommonInstaller.SystemWrappers.Registry;
using Telerik.CommonInstaller.SystemWrappers.Registry.Interfaces;
using Telerik.REST.Client.Models;

namespace Telerik.CommonInstaller.Application.CredentialsRepository
{
    public class AccessTokenRepository : IAccessTokenRepository
    {
        private const string TelerikRegistryKeyName = "Software\\Telerik";
        private const string AccessTokenValueName = "AccessToken";
        private const string RefreshTokenValueName = "RefreshToken";

        private readonly IRegistryOperator registryOperator;
        private readonly IStringEncryptor stringEncryptor;
        public AccessTokenRepository(IStringEncryptor stringEncryptor)
            : this(new RegistryOperator(), stringEncryptor)
        {
            
        }

        /// <summary>
        /// The same bytes go to every Encrypt and Decrypt call in this class, so reads use the
        /// entropy that writes used.
        /// </summary>
        private readonly byte[] entropy = Encoding.Unicode.GetBytes("<ENTROPY_PLACEHOLDER>");

        public AccessTokenRepository(IRegistryOperator registryOperator, IStringEncryptor stringEncryptor)
        {
            this.registryOperator = registryOperator;
            this.stringEncryptor = stringEncryptor;
        }

        public void SetAccessToken(AccessToken accessToken)
        {
            this.SetAccessToken(accessToken.Token, accessToken.RefreshToken);
        }

        /// <summary>
        /// Both values are required: if the refresh token is missing, the access token already
        /// decrypted is discarded and null is returned rather than a half-filled token.
        /// </summary>
        public AccessToken GetAccessToken()
        {
            var registryKey = this.registryOperator.OpenRegistryKey(RegistryRoot.CurrentUser, RegistryPlatform.Default, TelerikRegistryKeyName, false);
            if (registryKey == null)
            {
                return null;
            }

            var accessToken = new AccessToken();
            var encryptedToken = registryKey.GetValue(AccessTokenValueName) as string;
            if (encryptedToken == null)
            {
                return null;
            }

            accessToken.Token = this.stringEncryptor.Decrypt(encryptedToken, entropy);

            var encryptedRefreshToken = registryKey.GetValue(RefreshTokenValueName) as string;
            if (encryptedRefreshToken == null)
            {
                return null;
            }

            accessToken.RefreshToken = this.stringEncryptor.Decrypt(encryptedRefreshToken, entropy);

            return accessToken;
        }

        public void ClearAccessToken()
        {
            this.SetAccessToken(string.Empty, string.Empty);
        }

        /// <summary>
        /// Writes both values on every call, including the empty strings from ClearAccessToken,
        /// which are encrypted and stored like any other text.
        /// </summary>
        private void SetAccessToken(string accessToken, string refreshToken)
        {
            var registryKey = this.registryOperator.CreateRegistryKey(RegistryRoot.CurrentUser, RegistryPlatform.Default, TelerikRegistryKeyName);
            var token = this.stringEncryptor.Encrypt(accessToken, entropy);
            registryKey.SetValue(AccessTokenValueName, token);
            var resfereshToken = this.stringEncryptor.Encrypt(refreshToken, entropy);
            registryKey.SetValue(RefreshTokenValueName, resfereshToken);
        }
    }
}
