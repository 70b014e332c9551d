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
        /// Writes a user object (a worksheet tag) as one element: its type in the type attribute (the
        /// full name for the framework's own types, else the assembly-qualified name), a string, number,
        /// date, boolean or enum value as invariant text, any other object through XmlSerializer.
        /// </summary>
        internal static void WriteObject(XmlWriter writer, string localName, object value)
        {
            Type type = value.GetType();
            writer.WriteStartElement(localName);
            writer.WriteAttributeString("type", type.Assembly == typeof(object).Assembly ? type.FullName : type.AssemblyQualifiedName);
            if (Type.GetTypeCode(type) > TypeCode.DBNull)
            {
                if (value is DateTime dateTime)
                    writer.WriteString(XmlConvert.ToString(dateTime, XmlDateTimeSerializationMode.RoundtripKind));
                else if (value is double number)
                    writer.WriteString(XmlConvert.ToString(number));
                else if (value is float single)
                    writer.WriteString(XmlConvert.ToString(single));
                else
                    writer.WriteString(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else
            {
                new XmlSerializer(type).Serialize(writer, value);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads an element WriteObject wrote, leaving the reader on its end tag (or on the element when
        /// it is empty) as <see cref="IgnoreReadingElement"/> does. A type that can't be found gives null.
        /// </summary>
        internal static object ReadObject(XmlReader reader)
        {
            Type type = Type.GetType(reader.GetAttribute("type") ?? string.Empty, false);
            if (type == null)
            {
                reader.IgnoreReadingElement();
                return null;
            }
            if (Type.GetTypeCode(type) > TypeCode.DBNull)
            {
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
                if (type == typeof(DateTime))
                    return XmlConvert.ToDateTime(s, XmlDateTimeSerializationMode.RoundtripKind);
                if (type == typeof(double))
                    return XmlConvert.ToDouble(s);
                if (type == typeof(float))
                    return XmlConvert.ToSingle(s);
                return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
            }
            if (reader.IsEmptyElement)
                return null;
            using (XmlReader subtree = reader.ReadSubtree())
            {
                subtree.Read();
                subtree.Read();
                subtree.MoveToContent();
                return new XmlSerializer(type).Deserialize(subtree);
            }
        }
    }
}
