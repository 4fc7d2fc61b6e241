/*
 * Callback receiving the token granted by IResourcePool.RequestResource.
 */
namespace Telerik.OperationFramework.ResourceOperation
{
    public delegate void ResourceAcquisitionCallback(object resourceToken);
}
