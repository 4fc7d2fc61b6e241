/*
 * A write-only Json.NET converter for Product and any type derived from it. It turns the object
 * into a JObject, removes the AdditionalInfo property if present, and writes the rest. Reading
 * throws NotSupportedException.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using Telerik.CommonInstaller.DataModels;

namespace Telerik.CommonInstaller.DataAccess.Helpers;

public class ProducAdditionalInfoTrimmer : JsonConverter
{
    public override bool CanConvert(Type objectType)
    {
        return typeof(Product).IsAssignableFrom(objectType);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        throw new NotSupportedException();
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        JObject o = JObject.FromObject(value);
        o.Remove("AdditionalInfo");
        o.WriteTo(writer);
    }
}
