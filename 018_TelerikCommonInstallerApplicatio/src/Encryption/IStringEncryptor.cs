namespace Telerik.CommonInstaller.Application.Encryption
{
    /// <summary>
    /// Encryptor capable of encrypting and decrypting strings.
    /// </summary>
    public interface IStringEncryptor
    {
        /// <summary>
        /// Encrypts the user data.
        /// </summary>
        /// <param name="userData">The user data.</param>
        /// <param name="entropy">The entropy.</param>
        /// <returns>The encrypted string.</returns>
        string Encrypt(string userData, byte[] entropy = null);

        /// <summary>
        /// Decrypts the encrypted data.
        /// </summary>
        /// <param name="encryptedData">The encrypted data.</param>
        /// <param name="entropy">The entropy.</param>
        /// <returns>The decrypted string.</returns>
        string Decrypt(string encryptedData, byte[] entropy = null);
    }
}
