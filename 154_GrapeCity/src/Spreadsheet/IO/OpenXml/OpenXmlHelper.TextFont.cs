using System.Globalization;
using System.Xml;
using GrapeCity.Core;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>
    /// The CT_TextFont steps of the helpers (the theme's latin/ea/cs fonts and a paragraph's buFont).
    /// </summary>
    internal static partial class OpenXmlHelper
    {
        /// <summary>
        /// Reads the theme's a:font element the reader is on (script, typeface: what the theme
        /// writer writes for each supplemental font).
        /// </summary>
        internal static void ReadCT_SupplementalFont(this XmlReader reader, ref SupplementalFont font)
        {
            font._script = reader.GetAttribute("script");
            font._typeface = reader.GetAttribute("typeface");
            reader.IgnoreReadingElement();
        }

        /// <summary>
        /// Reads the CT_TextFont element the reader is on (typeface, pitchFamily, charset; charset
        /// is 1, the default character set, when absent) into font. The reader is left on the
        /// element (or its end tag).
        /// </summary>
        internal static void ReadCT_TextFont(this XmlReader reader, ref TextFont font)
        {
            font = default;
            font.CharSetCode = CharacterSet.Default;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.LocalName)
                    {
                        case "typeface":
                            font.TypefaceName = reader.Value;
                            break;
                        case "pitchFamily":
                            font.FontFamily = (byte)sbyte.Parse(reader.Value, CultureInfo.InvariantCulture);
                            break;
                        case "charset":
                            font.CharSetCode = (CharacterSet)(byte)sbyte.Parse(reader.Value, CultureInfo.InvariantCulture);
                            break;
                    }
                } while (reader.MoveToNextAttribute());
                reader.MoveToElement();
            }
            reader.IgnoreReadingElement();
        }

        /// <summary>
        /// Writes font as the DrawingML CT_TextFont element localName: typeface (required, empty
        /// when none), pitchFamily when not 0, charset when not the default.
        /// </summary>
        internal static void WriteCT_TextFont(this XmlWriter writer, ref TextFont font, string localName)
        {
            writer.WriteStartElement("a", localName, null);
            writer.WriteAttributeString("typeface", font.TypefaceName ?? string.Empty);
            if (font.FontFamily != 0)
                writer.WriteAttributeString("pitchFamily", ((sbyte)font.FontFamily).ToString(CultureInfo.InvariantCulture));
            if (font.CharSetCode != CharacterSet.Default)
                writer.WriteAttributeString("charset", ((sbyte)font.CharSetCode).ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }
    }
}
