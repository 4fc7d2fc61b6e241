/*
 * Turns a URL string into the processed form used by callers.
 */
namespace Telerik.CommonInstaller.Application.Services;

public interface IUrlProcessor
{
    string GetProcessedUrl(string url);
}
