using System;
using System.Globalization;
using System.Text;
using System.Xml;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>
    /// Reading and writing steps the SpreadsheetML and DrawingML readers and writers share: skipping
    /// elements, element text, ST_OnOff booleans, ST_Percentage values and the _xHHHH_ escapes of
    /// ST_Xstring.
    /// </summary>
    internal static partial class OpenXmlHelper
    {
        /// <summary>
        /// Skips the element the reader is on with all its content, leaving the reader on its end
        /// tag (or on the element itself when it is empty), so the caller's next Read goes on with
        /// the next sibling.
        /// </summary>
        internal static void IgnoreReadingElement(this XmlReader reader)
        {
            if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
                return;
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth)
                    return;
            }
        }

        /// <summary>
        /// An mc:AlternateContent element: each element directly inside its first Choice is handed to
        /// read with obj (as DrawingReader.ReadAlternateContent takes the Choice); the reader is left
        /// on the AlternateContent end tag.
        /// </summary>
        internal static void ReadAlternateContent<T>(XmlReader reader, T obj, Action<XmlReader, T> read)
        {
            if (reader.IsEmptyElement)
                return;
            int depth = reader.Depth;
            bool inChoice = false, choiceRead = false;
            while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth))
            {
                if (reader.NodeType != XmlNodeType.Element)
                    continue;
                if (reader.Depth == depth + 1)
                {
                    inChoice = !choiceRead && reader.LocalName == "Choice";
                    choiceRead |= inChoice;
                }
                else if (inChoice && reader.Depth == depth + 2)
                {
                    read(reader, obj);
                }
            }
        }

        /// <summary>
        /// The text of the element the reader is on; the reader is left on its end tag.
        /// </summary>
        internal static string ReadContentText(this XmlReader reader)
        {
            if (reader.IsEmptyElement)
                return string.Empty;
            int depth = reader.Depth;
            StringBuilder text = null;
            string single = null;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.EndElement when reader.Depth == depth:
                        return text?.ToString() ?? single ?? string.Empty;
                    case XmlNodeType.Text:
                    case XmlNodeType.CDATA:
                    case XmlNodeType.Whitespace:
                    case XmlNodeType.SignificantWhitespace:
                        if (single == null)
                            single = reader.Value;
                        else
                            (text ??= new StringBuilder(single)).Append(reader.Value);
                        break;
                }
            }
            return text?.ToString() ?? single ?? string.Empty;
        }

        /// <summary>The value of the attribute the reader is on, as ST_OnOff ("1", "true", "on").</summary>
        internal static bool ReadAttributeAsBoolean(this XmlReader reader)
        {
            return ParseBoolean(reader.Value, false);
        }

        internal static bool ParseBoolean(string text)
        {
            return ParseBoolean(text, false);
        }

        /// <summary>ST_OnOff: defaultValue for a missing or unknown text.</summary>
        internal static bool ParseBoolean(string text, bool defaultValue)
        {
            switch (text?.Trim())
            {
                case "1":
                case "true":
                case "on":
                case "True":
                    return true;
                case "0":
                case "false":
                case "off":
                case "False":
                    return false;
                default:
                    return defaultValue;
            }
        }

        /// <summary>
        /// The value of the attribute the reader is on as ST_Percentage, a fraction: thousandths of a
        /// percent ("50000") or a percent text ("50%") both give 0.5.
        /// </summary>
        internal static double ReadAttributeAsST_Percentage(XmlReader reader)
        {
            string value = reader.Value.Trim();
            if (value.EndsWith("%", StringComparison.Ordinal))
                return double.Parse(value.Substring(0, value.Length - 1), NumberStyles.Float, CultureInfo.InvariantCulture) / 100.0;
            return double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000.0;
        }

        /// <summary>
        /// A GUID as the parts write ids and extension URIs: upper-case hex, in braces when
        /// withBraces ("{5A5C0F2D-...}"), else without.
        /// </summary>
        internal static string ToString(Guid guid, bool withBraces = true)
        {
            return guid.ToString(withBraces ? "B" : "D").ToUpperInvariant();
        }

        /// <summary>
        /// A date as xsd:dateTime with no zone (threaded comments' dT, given in UTC and read back as
        /// UTC).
        /// </summary>
        internal static string ToString(DateTime dateTime)
        {
            return XmlConvert.ToString(dateTime, XmlDateTimeSerializationMode.Unspecified);
        }

        /// <summary>A fraction written as ST_Percentage, in thousandths of a percent.</summary>
        internal static string ToExportPercentage(double value)
        {
            return ToExportPercentageValue(value).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes a property element that carries its value in a val attribute, e.g.
        /// &lt;c:axId val="5"/&gt;; booleans as "1" and "0", numbers in the invariant culture.
        /// </summary>
        internal static void WritePropertyWithVal(this XmlWriter writer, string localName, string value, string prefix)
        {
            writer.WriteStartElement(prefix, localName, null);
            writer.WriteAttributeString("val", value);
            writer.WriteEndElement();
        }

        internal static void WritePropertyWithVal(this XmlWriter writer, string localName, int value, string prefix)
            => WritePropertyWithVal(writer, localName, value.ToString(CultureInfo.InvariantCulture), prefix);

        internal static void WritePropertyWithVal(this XmlWriter writer, string localName, double value, string prefix)
            => WritePropertyWithVal(writer, localName, value.ToString(CultureInfo.InvariantCulture), prefix);

        internal static void WritePropertyWithVal(this XmlWriter writer, string localName, bool value, string prefix)
            => WritePropertyWithVal(writer, localName, value ? "1" : "0", prefix);

        /// <summary>Writes an empty element of the default namespace, e.g. &lt;x/&gt;.</summary>
        internal static void WriteSelfCloseElement(this XmlWriter writer, string localName)
        {
            writer.WriteStartElement(localName);
            writer.WriteEndElement();
        }

        /// <summary>Writes an empty element whose prefix is declared in scope, e.g. &lt;a:noAutofit/&gt;.</summary>
        internal static void WriteSelfCloseElement(this XmlWriter writer, string prefix, string localName)
        {
            writer.WriteStartElement(prefix, localName, null);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Escapes what XML can't hold as ST_Xstring's _xHHHH_ (control characters, lone surrogates,
        /// U+FFFE/U+FFFF), and an underscore that would read as the start of such an escape.
        /// </summary>
        internal static string EscapeXml(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            StringBuilder sb = null;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                bool escape;
                if (c < ' ')
                    escape = c != '\t' && c != '\n' && c != '\r';
                else if (char.IsHighSurrogate(c))
                    escape = i + 1 >= text.Length || !char.IsLowSurrogate(text[i + 1]);
                else if (char.IsLowSurrogate(c))
                    escape = i == 0 || !char.IsHighSurrogate(text[i - 1]);
                else
                    escape = c == '\uFFFE' || c == '\uFFFF' || (c == '_' && IsEscape(text, i));
                if (escape)
                {
                    sb ??= new StringBuilder(text, 0, i, text.Length + 8);
                    sb.Append("_x").Append(((int)c).ToString("X4", CultureInfo.InvariantCulture)).Append('_');
                }
                else
                {
                    sb?.Append(c);
                }
            }
            return sb?.ToString() ?? text;
        }

        /// <summary>Turns each _xHHHH_ of ST_Xstring back into its character.</summary>
        internal static string UnescapeXml(this string text)
        {
            if (string.IsNullOrEmpty(text) || text.IndexOf("_x", StringComparison.Ordinal) < 0)
                return text;
            var sb = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '_' && IsEscape(text, i))
                {
                    sb.Append((char)int.Parse(text.Substring(i + 2, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                    i += 6;
                }
                else
                {
                    sb.Append(text[i]);
                }
            }
            return sb.ToString();
        }

        private const string MarkupCompatibilityNamespace = "http://schemas.openxmlformats.org/markup-compatibility/2006";
        private const string RelationshipsNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

        /// <summary>The r:id attribute of the element the reader is on, or null.</summary>
        internal static string GetIdRelationshipAttribute(XmlReader reader)
        {
            return reader.GetAttribute("id", RelationshipsNamespace);
        }

        /// <summary>
        /// Puts the corners of an area read from a binary formula (BIFF8 and BIFF12 both call it
        /// after reading PtgArea/PtgAreaN) in order at the context cell: on an axis where one corner
        /// is relative and the other absolute (which RangeReference.Reorder leaves, as their order
        /// depends on the cell), both are placed at the context cell and, when the first lies after
        /// the second, their coordinates and relation bits are swapped. Axes of one kind and whole
        /// rows or columns (-1) stay as read.
        /// </summary>
        internal static void CorrectRelativeReference(ref GrapeCity.CalcEngine.RangeReference range, int contextRow, int contextColumn)
        {
            ref GrapeCity.CalcEngine.CellReference first = ref range._topLeft;
            ref GrapeCity.CalcEngine.CellReference second = ref range._bottomRight;
            const GrapeCity.CalcEngine.CellRelation rowBit = GrapeCity.CalcEngine.CellRelation.RowRelative;
            const GrapeCity.CalcEngine.CellRelation columnBit = GrapeCity.CalcEngine.CellRelation.ColumnRelative;
            if (((first._relation ^ second._relation) & rowBit) != 0 && first._row != -1 && second._row != -1
                && first._row + ((first._relation & rowBit) != 0 ? contextRow : 0) > second._row + ((second._relation & rowBit) != 0 ? contextRow : 0))
            {
                int row = first._row;
                first._row = second._row;
                second._row = row;
                first._relation ^= rowBit;
                second._relation ^= rowBit;
            }
            if (((first._relation ^ second._relation) & columnBit) != 0 && first._column != -1 && second._column != -1
                && first._column + ((first._relation & columnBit) != 0 ? contextColumn : 0) > second._column + ((second._relation & columnBit) != 0 ? contextColumn : 0))
            {
                int column = first._column;
                first._column = second._column;
                second._column = column;
                first._relation ^= columnBit;
                second._relation ^= columnBit;
            }
        }

        /// <summary>A fraction in thousandths of a percent, as ST_Percentage stores it.</summary>
        internal static int ToExportPercentageValue(double value)
        {
            return (int)Math.Round(value * 100000.0, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Writes an attribute whose value may hold what XML can't; with escape set the value is
        /// written through EscapeXml. The buffer is the caller's scratch space, grown as needed.
        /// </summary>
        internal static void WriteEscapeXmlAttribute(XmlWriter writer, string localName, string value, bool escape, ref char[] buffer)
        {
            writer.WriteStartAttribute(localName);
            WriteChars(writer, escape ? EscapeXml(value) : value, ref buffer);
            writer.WriteEndAttribute();
        }

        /// <summary>
        /// Writes a text element such as &lt;t&gt;, escaped, keeping leading and trailing spaces with
        /// xml:space="preserve".
        /// </summary>
        internal static void WriteEscapeXmlElement(XmlWriter writer, string localName, string text, ref char[] buffer)
        {
            writer.WriteStartElement(localName);
            if (!string.IsNullOrEmpty(text) && (char.IsWhiteSpace(text[0]) || char.IsWhiteSpace(text[text.Length - 1])))
                writer.WriteAttributeString("xml", "space", null, "preserve");
            WriteChars(writer, EscapeXml(text), ref buffer);
            writer.WriteEndElement();
        }

        private static void WriteChars(XmlWriter writer, string text, ref char[] buffer)
        {
            if (string.IsNullOrEmpty(text))
                return;
            if (buffer == null || buffer.Length < text.Length)
                buffer = new char[Math.Max(text.Length, 256)];
            text.CopyTo(0, buffer, 0, text.Length);
            writer.WriteChars(buffer, 0, text.Length);
        }

        /// <summary>
        /// Opens the mc:AlternateContent block a drawing writes its form controls in: the choice
        /// requires the a14 drawing extensions. WriteEndAlternateContent closes it.
        /// </summary>
        internal static void WriteStartAlternateContent(XmlWriter writer)
        {
            writer.WriteStartElement("mc", "AlternateContent", MarkupCompatibilityNamespace);
            writer.WriteStartElement("mc", "Choice", MarkupCompatibilityNamespace);
            writer.WriteAttributeString("xmlns", "a14", null, "http://schemas.microsoft.com/office/drawing/2010/main");
            writer.WriteAttributeString("Requires", "a14");
        }

        /// <summary>Closes the choice of WriteStartAlternateContent, with an empty fallback.</summary>
        internal static void WriteEndAlternateContent(XmlWriter writer)
        {
            writer.WriteEndElement();
            writer.WriteStartElement("mc", "Fallback", MarkupCompatibilityNamespace);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes an mc:AlternateContent block: the choice, which requires the namespace of the
        /// prefix, and the fallback that readers without it take.
        /// </summary>
        internal static void WriteAlternateContent(XmlWriter writer, string prefix, string namespaceUri, Action choice, Action fallback)
        {
            writer.WriteStartElement("mc", "AlternateContent", MarkupCompatibilityNamespace);
            writer.WriteStartElement("mc", "Choice", MarkupCompatibilityNamespace);
            writer.WriteAttributeString("xmlns", prefix, null, namespaceUri);
            writer.WriteAttributeString("Requires", prefix);
            choice();
            writer.WriteEndElement();
            writer.WriteStartElement("mc", "Fallback", MarkupCompatibilityNamespace);
            fallback();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>Whether _xHHHH_ starts at index.</summary>
        private static bool IsEscape(string text, int index)
        {
            if (index + 7 > text.Length || text[index + 1] != 'x' || text[index + 6] != '_')
                return false;
            for (int i = index + 2; i < index + 6; i++)
            {
                if (!Uri.IsHexDigit(text[i]))
                    return false;
            }
            return true;
        }
    }
}
