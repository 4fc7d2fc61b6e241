/*
 * Declares an internal SHA-256 hashing service that takes and returns strings.
 */
namespace Telerik.Licensing
{
    internal interface IHashingService
    {
        string Sha256(string input);
    }
}
