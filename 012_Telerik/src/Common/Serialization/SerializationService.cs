/*
 * Wraps Json.NET's JsonConvert, using its default settings, behind ISerializationService, and
 * shares one lazily created instance through Instance. The JSON-named methods just forward to
 * Serialize and Deserialize, so both pairs give the same results.
 */
namespace Telerik.Common.Serialization
{
    using Newtonsoft.Json;

    public class SerializationService : ISerializationService
    {
        private static readonly object ServiceLock = new object();

        private static ISerializationService serializationService;

        public static ISerializationService Instance
        {
            get
            {
                // The outer null check skips the lock once the instance exists. The inner check
                // stops two threads that both saw null from each creating one.
                if (serializationService == null)
                {
                    lock (ServiceLock)
                    {
                        if (serializationService == null)
                        {
                            serializationService = new SerializationService();
                        }
                    }
                }

                return serializationService;
            }
        }

        public string Serialize<T>(T obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public T Deserialize<T>(string serializedObj)
        {
            return JsonConvert.DeserializeObject<T>(serializedObj);
        }

        public string SerializeToJson<T>(T obj)
        {
            return this.Serialize(obj);
        }

        public T DeserializeFromJson<T>(string serializedObj)
        {
            return this.Deserialize<T>(serializedObj);
        }
    }
}
