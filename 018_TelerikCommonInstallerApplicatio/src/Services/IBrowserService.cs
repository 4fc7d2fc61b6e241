namespace Telerik.CommonInstaller.Application.Services;

public enum AuthenticationResult
{
    Success,
    Failure
}

public interface IBrowserService
{
    bool TryOpenUrl(string url);
}
