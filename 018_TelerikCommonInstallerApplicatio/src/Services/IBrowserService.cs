/*
 * Opens a URL and returns whether that succeeded; a two-value AuthenticationResult is also
 * declared here.
 */
namespace Telerik.CommonInstaller.Application.Services;

public enum AuthenticationResult
{
    Success,
    Failed
}

public interface IBrowserService
{
    bool TryOpenUrl(string url);
}
