/*
 * Marks exceptions that know the URL of the failing service call.
 */
namespace Telerik.CommonInstaller.DataAccess.Exceptions
{
    public interface IServiceCallException
    {
        string Url { get; }
    }
}
