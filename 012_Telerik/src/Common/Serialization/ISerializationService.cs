namespace Telerik.Common.Serialization
{
    public interface ISerializationService
    {
        string Serialize<T>(T obj);

        T Deserialize<T>(string serializedObj);
    }
}
