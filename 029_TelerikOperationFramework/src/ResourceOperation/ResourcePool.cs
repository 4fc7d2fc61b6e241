/*
 * Limits how many tokens can be held at once to quota and grants them in request order. Each token
 * is a new object. Grants are delivered by invoking the callback with BeginInvoke, so it runs on
 * another thread rather than inside the pool's lock.
 */
using System;
using System.Collections.Generic;

namespace Telerik.OperationFramework.ResourceOperation
{
    public class ResourcePool : IResourcePool
    {
        private int quota;
        private Queue<ResourceAcquisitionCallback> acquisitionQueue = new Queue<ResourceAcquisitionCallback>();
        private List<Object> acquiredResources = new List<Object>();
        private Object syncObject = new Object();

        public ResourcePool(int quota)
        {
            this.quota = quota;
        }

        public void RequestResource(ResourceAcquisitionCallback callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException();
            }
            lock (this.syncObject)
            {
                // A request is granted at once only when the pool is under quota and nobody is
                // waiting, so new requests cannot jump the queue. Example with quota 2: A and B
                // are granted, C is queued, and when A releases, C gets the freed slot. A quota of
                // zero or less grants nothing.
                if (this.acquiredResources.Count < this.quota && this.acquisitionQueue.Count == 0)
                {
                    this.HandleResourceAvailable(callback);
                }
                else
                {
                    this.acquisitionQueue.Enqueue(callback);
                }
            }
        }

        public void ReleaseResource(object resourceToken)
        {
            if (resourceToken == null)
            {
                throw new ArgumentNullException();
            }
            lock(this.syncObject)
            {
                // A token the pool does not hold is not found, so nothing is removed.
                acquiredResources.Remove(resourceToken);
                if (this.acquiredResources.Count < this.quota && this.acquisitionQueue.Count > 0)
                {
                    this.HandleResourceAvailable(this.acquisitionQueue.Dequeue());
                }
            }
        }

        private void HandleResourceAvailable(ResourceAcquisitionCallback callback)
        {
            var resource = new object();
            this.acquiredResources.Add(resource);
            callback.BeginInvoke(resource, null, null);
        }
    }
}
