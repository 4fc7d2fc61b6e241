/*
 * Wraps another analytics store: loads pass straight through, saves of log data are dropped, and
 * abandoned session data is reported as null.
 */
using EQATEC.Analytics.Monitor;

namespace Telerik.CommonInstaller.Eqatec
{
    internal class ForgetfulAnalyticsStorage : IStorage
    {
        private readonly IStorage actualStorage;

        public ForgetfulAnalyticsStorage(IStorage storage)
        {
            this.actualStorage = storage;
        }

        public byte[] Load(StorageDataDescriptor descriptor)
        {
            return this.actualStorage.Load(descriptor);
        }

        public byte[] ReadAbandonedSessionData(string productId)
        {
            return null;
        }

        public void Save(StorageDataDescriptor descriptor, byte[] data)
        {
            // Log entries are discarded; every other data type is saved to the wrapped store.
            if (descriptor.DataType == StorageDataType.Log)
            {
                return;
            }

            this.actualStorage.Save(descriptor, data);
        }
    }
}
