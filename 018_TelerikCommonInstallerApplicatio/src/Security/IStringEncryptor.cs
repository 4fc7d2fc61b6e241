/*
 * Contract for encrypting and decrypting strings with optional caller-supplied entropy.
 */
namespace Telerik.CommonInstaller.Application.Security
{
	public interface IStringEncryptor
	{
		string Encrypt(string userData, byte[] entropy = null);

		string Decrypt(string encryptedData, byte[] entropy = null);
	}
}
