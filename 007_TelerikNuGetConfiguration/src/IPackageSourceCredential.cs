/*
 * Declares a read-only view of the credentials stored for one package source, with a validity
 * check.
 */
namespace Telerik.NuGet.Configuration
{
  public interface IPackageSourceCredential
  {
    string Username { get; }

    string PasswordText { get; }

    bool IsPasswordClearText { get; }

    string Password { get; }

    string Source { get; }

    bool IsValid();
  }
}
