using System.Globalization;
using System.Xml;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>
    /// The CT_Color steps of the helpers (the spreadsheet colour, Color, is built with the
    /// workbook's own types).
    /// </summary>
    internal static partial class OpenXmlHelper
    {
        /// <summary>
        /// Reads the CT_Color element the reader is on (auto, indexed, rgb "AARRGGBB", theme, tint)
        /// into color; an element with none of them is the automatic colour. The reader is left on
        /// the element (or its end tag), so the caller's next Read goes on with the next sibling.
        /// </summary>
        internal static void ReadCT_Color(this XmlReader reader, ref Color color)
        {
            color = Color.AutoInternal;
            double tint = 0.0;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.LocalName)
                    {
                        case "auto":
                            if (ReadAttributeAsBoolean(reader))
                                color = Color.AutoInternal;
                            break;
                        case "indexed":
                            color = Color.FromIndexedColorInternal(long.Parse(reader.Value, CultureInfo.InvariantCulture));
                            break;
                        case "rgb":
                            color = Color.FromArgb(uint.Parse(reader.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                            break;
                        case "theme":
                            color = Color.FromThemeColor((GrapeCity.Core.ThemeColors)int.Parse(reader.Value, CultureInfo.InvariantCulture));
                            break;
                        case "tint":
                            tint = double.Parse(reader.Value, NumberStyles.Float, CultureInfo.InvariantCulture);
                            break;
                    }
                } while (reader.MoveToNextAttribute());
                reader.MoveToElement();
            }
            color.Tint = tint;
            reader.IgnoreReadingElement();
        }

        /// <summary>
        /// Writes color as a CT_Color element named localName (in the prefix's namespace when one is
        /// given): auto, indexed, rgb or theme, and the tint when it is not 0. An empty colour writes
        /// nothing.
        /// </summary>
        internal static void WriteCT_Color(this XmlWriter writer, ExportContext context, string localName, Color color, string prefix = null)
        {
            if (color.IsEmpty())
                return;
            writer.WriteStartElement(prefix, localName, null);
            switch (color._colorType)
            {
                case ColorType.Auto:
                    writer.WriteAttributeString("auto", "1");
                    break;
                case ColorType.Index:
                    writer.WriteAttributeString("indexed", color._index.ToString(CultureInfo.InvariantCulture));
                    break;
                case ColorType.ARGB:
                    writer.WriteAttributeString("rgb", color._valueUInt.ToString("X8", CultureInfo.InvariantCulture));
                    break;
                case ColorType.Theme:
                    writer.WriteAttributeString("theme", color._value.ToString(CultureInfo.InvariantCulture));
                    break;
            }
            if (color._tint != 0)
                writer.WriteAttributeString("tint", color.Tint.ToString("R", CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }
    }
}
