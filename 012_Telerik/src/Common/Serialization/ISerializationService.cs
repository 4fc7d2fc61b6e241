/*
 * Declares one operation: rebuilding an object of type T from a serialized string.
 */
namespace Telerik.Common.Serialization
{
    public interface ISerializationService
    {
        T Deserialize<T>(string serializedObj);
    }
}
