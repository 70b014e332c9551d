using System;
using System.Globalization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    internal static partial class OpenXmlHelper
    {
        /// <summary>
        /// Writes an object of any type (a tag, an object cell value of the exchangeable mode) as an element of the
        /// given name: its type's assembly-qualified name in "type", and as content a simple value (number, text,
        /// date, enum name ...) in invariant form, any other type in its XmlSerializer form. A null value is an
        /// element with no type.
        /// </summary>
        internal static void WriteObject(XmlWriter writer, string name, object value)
        {
            writer.WriteStartElement(name);
            if (value != null)
            {
                Type type = value.GetType();
                writer.WriteAttributeString("type", type.AssemblyQualifiedName);
                if (value is DateTime dateTime)
                    writer.WriteString(XmlConvert.ToString(dateTime, XmlDateTimeSerializationMode.RoundtripKind));
                else if (type.IsEnum || Type.GetTypeCode(type) != TypeCode.Object)
                    writer.WriteString(Convert.ToString(value, CultureInfo.InvariantCulture));
                else
                    new XmlSerializer(type).Serialize(writer, value);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads back an element <see cref="WriteObject"/> wrote, leaving the reader on its end tag (or on the element
        /// when it is empty). An element without a type, or whose type is not found, gives null.
        /// </summary>
        internal static object ReadObject(XmlReader reader)
        {
            string typeName = reader.GetAttribute("type");
            Type type = typeName == null ? null : Type.GetType(typeName, false);
            if (type == null)
            {
                IgnoreReadingElement(reader);
                return null;
            }
            if (!type.IsEnum && Type.GetTypeCode(type) == TypeCode.Object)
            {
                object result = null;
                if (!reader.IsEmptyElement)
                {
                    int depth = reader.Depth;
                    while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth))
                    {
                        if (reader.NodeType == XmlNodeType.Element && result == null)
                        {
                            using (XmlReader subtree = reader.ReadSubtree())
                                result = new XmlSerializer(type).Deserialize(subtree);
                        }
                    }
                }
                return result;
            }

            var text = new StringBuilder();
            if (!reader.IsEmptyElement)
            {
                int depth = reader.Depth;
                while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth))
                {
                    if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA
                        || reader.NodeType == XmlNodeType.Whitespace || reader.NodeType == XmlNodeType.SignificantWhitespace)
                        text.Append(reader.Value);
                }
            }
            string s = text.ToString();
            if (type.IsEnum)
                return Enum.Parse(type, s);
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.DateTime:
                    return XmlConvert.ToDateTime(s, XmlDateTimeSerializationMode.RoundtripKind);
                case TypeCode.DBNull:
                    return DBNull.Value;
                default:
                    return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
            }
        }
    }
}
