/*
 * Contract for a pool granting resource tokens by callback and releasing them by token.
 */
namespace Telerik.OperationFramework.ResourceOperation
{
    public interface IResourcePool
    {
        void RequestResource(ResourceAcquisitionCallback callback);

        void ReleaseResource(object resourceToken);
    }
}
