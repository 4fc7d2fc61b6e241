namespace Telerik.CommonInstaller.Application.Security
{
    /// <summary>
    /// Provides method for encrypting a password provided by the user using the password generation algorithm in Sitefinity.
    /// The algorithm: http://serverfault.com/questions/468920/ruby-activesupport-security-cryptography-on-centos-6-3
    /// Encrypts to similar string as the Sitefinity's Rijndael111FormattedPasswordEncryptor.
    /// </summary>
    public interface ISitefinityPasswordEncryptor
    {
        /// <summary>
        /// Returns the encrypted form of the password, derived from both the password and the
        /// email.
        /// </summary>
        string GetEncryptedPassword(string password, string email);
    }
}
