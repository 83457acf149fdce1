/*
 * Makes a Dictionary readable and writable as XML, writing each entry as an Item element holding a
 * Key element and a Value element. Keys and plain values go through XmlSerializer for their
 * declared types. A value that implements IXmlSerializable is instead wrapped in an element named
 * after its runtime type, and ReadXml uses that name to find the type in the loaded assemblies,
 * create it and let it read itself. WriteXml and ReadXml must keep this shape in step.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Collections.Generic;

namespace OptionControls
{
    [XmlRoot("dictionary")]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        public SerializableDictionary()
        { }

        public SerializableDictionary(SerializableDictionary<TKey, TValue> dictionary) : base(dictionary)
        { }

        /// <summary>
        /// Tries Type.GetType first, then every assembly loaded in the current domain; returns null
        /// when no assembly knows the name.
        /// </summary>
        private static Type GetTypeFromAnyAssembly(string typeName)
        {
            // Sanity check
            var result = Type.GetType(typeName);
            if (result != null)
                return result;

            // Check each assembly
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                result = asm.GetType(typeName);
                if (result != null)
                    return result;
            }

            // Nope
            return null;
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema() { return null; }

        /// <summary>
        /// Entries are added with Add, so a repeated key in the XML throws instead of overwriting.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            var keySerializer = new XmlSerializer(typeof(TKey));
            var valueSerializer = new XmlSerializer(typeof(TValue));

            // A self-closing dictionary element has no end tag, so after stepping past it there is
            // nothing more to read.
            var wasEmpty = reader.IsEmptyElement;
            reader.Read();

            if (wasEmpty)
                return;

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("Item");

                reader.ReadStartElement("Key");
                var key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement("Value");
                TValue value;
                // XmlSerializer for object writes its root as "anyType", so this name tells the
                // plain branch of WriteXml from the runtime-type branch. For other value types the
                // serializer itself recognises the element it writes.
                if (reader.Name == "anyType" ||
                    (!typeof(IXmlSerializable).IsAssignableFrom(typeof(TValue)) && valueSerializer.CanDeserialize(reader)))
                {
                    value = (TValue)valueSerializer.Deserialize(reader);
                }
                else
                {
                    // The element name is the full runtime type name written by WriteXml, and the
                    // type must be IXmlSerializable and assignable to TValue.
                    var valueType = GetTypeFromAnyAssembly(reader.Name);
                    if (valueType == null)
                        throw new Exception("Type '" + reader.Name + "'  not found in Assemblies!");

                    if (!typeof(IXmlSerializable).IsAssignableFrom(valueType))
                        throw new Exception("The instance of type '" + reader.Name + "' " +
                                                   "does not support IXmlSerializable interface!");

                    if (!typeof(TValue).IsAssignableFrom(valueType))
                        throw new Exception("Type '" + reader.Name + "' is not a valid value type!");

                    var valueTypeInstance = Activator.CreateInstance(valueType);
                    if (valueTypeInstance == null)
                        throw new Exception("Fail to create an instance of type '" + reader.Name + "!");

                    var serializableValueType = valueTypeInstance as IXmlSerializable;
                    if (serializableValueType == null)
                        throw new Exception("The instance of type '" + reader.Name + "' " +
                                                   "does not support IXmlSerializable interface!");

                    // Consumes the type wrapper element around the content that the instance reads
                    // itself.
                    reader.ReadStartElement(reader.Name);
                    serializableValueType.ReadXml(reader);
                    reader.ReadEndElement();

                    value = (TValue)valueTypeInstance;
                }
                reader.ReadEndElement();

                Add(key, value);

                reader.ReadEndElement();
                // Skips whitespace so the loop test sees the next Item or the dictionary end tag.
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes only the Item elements; the enclosing element comes from the caller, such as
        /// XmlSerializer using the "dictionary" XmlRoot name.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            var keySerializer = new XmlSerializer(typeof(TKey));
            var valueSerializer = new XmlSerializer(typeof(TValue));

            foreach (var key in Keys)
            {
                writer.WriteStartElement("Item");

                writer.WriteStartElement("Key");
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();

                writer.WriteStartElement("Value");
                var value = this[key];

                var valueType = value as IXmlSerializable;
                if (valueType == null)
                {
                    valueSerializer.Serialize(writer, value);
                }
                else
                {
                    // Use the actual runtime type
                    writer.WriteStartElement(value.GetType().ToString());
                    valueType.WriteXml(writer);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }

        #endregion
    }
}
