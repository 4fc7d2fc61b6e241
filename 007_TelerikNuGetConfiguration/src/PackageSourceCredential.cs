/*
 * Wraps one NuGet client library credential built once from user input; every property and IsValid
 * read through that wrapped instance.
 */
namespace Telerik.NuGet.Configuration
{
  internal class PackageSourceCredential : IPackageSourceCredential
  {
    private readonly global::NuGet.Configuration.PackageSourceCredential credentials;
    public PackageSourceCredential(string source, string username, string password, bool storePasswordInClearText)
    {
      // No authentication types are supplied, and storePasswordInClearText decides how
      // PasswordText is stored, which IsPasswordClearText later reports.
      this.credentials = global::NuGet.Configuration.PackageSourceCredential.FromUserInput(source, username, password, storePasswordInClearText, validAuthenticationTypesText: null);
  }
    /// <summary>
    /// Gives callers that need the library's own credential type the wrapped object rather than
    /// this interface.
    /// </summary>
    public global::NuGet.Configuration.PackageSourceCredential Credentials
    {
        get
        {
            return this.credentials;
        }
    }
    public string Username
    {
      get
      {
        return this.Credentials.Username;
      }
    }
    public string PasswordText
    {
      get
      {
        // The password as stored by the wrapped credential; Password returns the usable value,
        // which differs when the stored form is not clear text.
        return this.Credentials.PasswordText;
      }
    }
    public bool IsPasswordClearText
    {
      get
      {
        return this.Credentials.IsPasswordClearText;
      }
    }
    public string Password
    {
      get
      {
        return this.Credentials.Password;
      }
    }
    public string Source
    {
      get
      {
        return this.Credentials.Source;
      }
    }

    /// <summary>
    /// Validity is decided by the wrapped library credential alone; no checks are added here.
    /// </summary>
    public bool IsValid()
    {
      return this.Credentials.IsValid();
    }
  }
}
