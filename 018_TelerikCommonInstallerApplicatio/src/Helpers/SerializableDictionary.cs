/*
 * A Dictionary that XmlSerializer can read and write. Each entry is written as an item element
 * holding a key element and a value element, whose contents come from an XmlSerializer for TKey or
 * TValue. WriteXml writes only the items inside the element the caller has already opened. ReadXml
 * consumes the enclosing element itself, including its end tag, so the two are not symmetric.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        private const string ItemElement = "item";
        private const string KeyElement = "key";
        private const string ValueElement = "value";

        /// <summary>
        /// Returns null, so no schema is provided for this type.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // An empty wrapper such as <x/> has no end tag. Reading one in that case would consume
            // the parent's end tag, so after the Read nothing more is read.
            var wasEmpty = reader.IsEmptyElement;
            reader.Read();

            if (!wasEmpty)
            {
                var keySerializer = new XmlSerializer(typeof(TKey));
                var valueSerializer = new XmlSerializer(typeof(TValue));

                // Items are read until the wrapper's end tag. A repeated key makes Add throw
                // ArgumentException.
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.ReadStartElement(ItemElement);

                    var key = DeserializeElement<TKey>(KeyElement, keySerializer, reader);
                    var value = DeserializeElement<TValue>(ValueElement, valueSerializer, reader);

                    Add(key, value);

                    reader.ReadEndElement();
                }

                reader.ReadEndElement();
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            var keySerializer = new XmlSerializer(typeof(TKey));
            var valueSerializer = new XmlSerializer(typeof(TValue));

            foreach (var key in Keys)
            {
                writer.WriteStartElement(ItemElement);
                SerializeElement(KeyElement, keySerializer, writer, key);

                SerializeElement(ValueElement, valueSerializer, writer, this[key]);

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// The expected element names and their order, key then value, must match exactly what
        /// SerializeElement wrote, or ReadStartElement throws.
        /// </summary>
        private T DeserializeElement<T>(string element, XmlSerializer serializer, XmlReader reader)
        {
            reader.ReadStartElement(element);
            var data = (T) serializer.Deserialize(reader);
            reader.ReadEndElement();

            return data;
        }

        /// <summary>
        /// Wraps the serializer's output for a single key or value in its named element.
        /// </summary>
        private void SerializeElement(string element, XmlSerializer serializer, XmlWriter writer, object data)
        {
            writer.WriteStartElement(element);
            serializer.Serialize(writer, data);
            writer.WriteEndElement();
        }
    }
}
