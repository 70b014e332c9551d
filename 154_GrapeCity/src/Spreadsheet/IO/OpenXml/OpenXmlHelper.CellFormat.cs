using System.Globalization;
using GrapeCity.CalcEngine;
using System.Xml;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>
    /// The cell format parts of the styles part (CT_Font, CT_CellAlignment, CT_CellProtection): what
    /// the file states over the values the reader starts from (Font.ImportEmptyInternal,
    /// Alignment.ImportEmpty, the xf's protection).
    /// </summary>
    internal static partial class OpenXmlHelper
    {
        /// <summary>
        /// Reads the children of the font (or run properties) element the reader is on, each from
        /// its val attribute; a boolean child without val is on and a u without val is single
        /// (the schema defaults). The reader is left on the end tag.
        /// </summary>
        internal static void ReadFont(XmlReader reader, ref Font font)
        {
            if (reader.IsEmptyElement)
                return;
            var culture = CultureInfo.InvariantCulture;
            while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                    continue;
                string val = reader.GetAttribute("val");
                switch (reader.LocalName)
                {
                    case "b": font.Bold = ParseBoolean(val, true); break;
                    case "i": font.Italic = ParseBoolean(val, true); break;
                    case "strike": font.Strikethrough = ParseBoolean(val, true); break;
                    case "condense": font.Condense = ParseBoolean(val, true); break;
                    case "extend": font.Extend = ParseBoolean(val, true); break;
                    case "outline": font.Outline = ParseBoolean(val, true); break;
                    case "shadow": font.Shadow = ParseBoolean(val, true); break;
                    case "u": font.Underline = ParseUnderline(val); break;
                    case "vertAlign":
                        font.VerticalAlign = val == "superscript" ? VerticalTextAlignment.Superscript : val == "subscript" ? VerticalTextAlignment.Subscript : VerticalTextAlignment.Baseline;
                        break;
                    case "sz": font.Size = double.Parse(val, NumberStyles.Float, culture); break;
                    case "color":
                        Color color = default;
                        reader.ReadCT_Color(ref color);
                        font.Color = color;
                        continue;
                    case "name":
                    case "rFont":
                        font.Name = val;
                        break;
                    case "family": font.Family = (FontFamily)int.Parse(val, culture); break;
                    case "charset": font.CharSet = (CharacterSet)int.Parse(val, culture); break;
                    case "scheme":
                        font.ThemeFont = val == "major" ? ThemeFont.Major : val == "minor" ? ThemeFont.Minor : ThemeFont.None;
                        break;
                }
                reader.IgnoreReadingElement();
            }
        }

        /// <summary>
        /// ST_BorderStyle names in the order of their numbers, which are BorderLineStyle's (none, 0,
        /// or no style is BorderLine.NoLine, the line the BIFF12 reader reads for style 0).
        /// </summary>
        private static readonly string[] BorderStyleNames =
        {
            "none", "thin", "medium", "dashed", "dotted", "thick", "double", "hair", "mediumDashed",
            "dashDot", "mediumDashDot", "dashDotDot", "mediumDashDotDot", "slantDashDot",
        };

        /// <summary>
        /// Reads the border element the reader is on: diagonalUp, diagonalDown and outline, then each
        /// side (start/end as left/right) with its style and colour (automatic when it has none).
        /// Sides the element leaves out keep border's lines. The reader is left on the end tag.
        /// </summary>
        internal static void ReadBorder(XmlReader reader, ImportContext context, ref Border border)
        {
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.LocalName)
                    {
                        case "diagonalUp": border.DiagonalUp = reader.ReadAttributeAsBoolean(); break;
                        case "diagonalDown": border.DiagonalDown = reader.ReadAttributeAsBoolean(); break;
                        case "outline": border.Outline = reader.ReadAttributeAsBoolean(); break;
                    }
                }
                while (reader.MoveToNextAttribute());
                reader.MoveToElement();
            }
            if (reader.IsEmptyElement)
                return;
            while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                    continue;
                string side = reader.LocalName;
                int style = System.Array.IndexOf(BorderStyleNames, reader.GetAttribute("style"));
                Color color = Color.AutoInternal;
                if (!reader.IsEmptyElement)
                {
                    while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                    {
                        if (reader.NodeType != XmlNodeType.Element)
                            continue;
                        if (reader.LocalName == "color")
                            reader.ReadCT_Color(ref color);
                        else
                            reader.IgnoreReadingElement();
                    }
                }
                var line = style <= 0 ? BorderLine.NoLine : new BorderLine((BorderLineStyle)style, color);
                switch (side)
                {
                    case "left":
                    case "start": border.Left = line; break;
                    case "right":
                    case "end": border.Right = line; break;
                    case "top": border.Top = line; break;
                    case "bottom": border.Bottom = line; break;
                    case "diagonal": border.Diagonal = line; break;
                    case "vertical": border.Vertical = line; break;
                    case "horizontal": border.Horizontal = line; break;
                }
            }
        }

        /// <summary>
        /// Reads the gradientFill element the reader is on: type (linear, the default, or path, the
        /// rectangular gradient), degree, the left/right/top/bottom of a path, and its stops (position,
        /// colour). The reader is left on the element's end tag (or on it when it is empty).
        /// </summary>
        internal static GradientFillEffect ReadGradientFill(XmlReader reader)
        {
            var gradient = new GradientFillEffect { _gradientType = GradientType.Linear, _stops = new DynamicArray<GradientStop>(0) };
            var culture = CultureInfo.InvariantCulture;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.LocalName)
                    {
                        case "type": gradient._gradientType = reader.Value == "path" ? GradientType.Rectangular : GradientType.Linear; break;
                        case "degree": gradient._degree = double.Parse(reader.Value, NumberStyles.Float, culture); break;
                        case "left": gradient._left = double.Parse(reader.Value, NumberStyles.Float, culture); break;
                        case "right": gradient._right = double.Parse(reader.Value, NumberStyles.Float, culture); break;
                        case "top": gradient._top = double.Parse(reader.Value, NumberStyles.Float, culture); break;
                        case "bottom": gradient._bottom = double.Parse(reader.Value, NumberStyles.Float, culture); break;
                    }
                }
                while (reader.MoveToNextAttribute());
                reader.MoveToElement();
            }
            if (reader.IsEmptyElement)
                return gradient;
            while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                    continue;
                if (reader.LocalName != "stop")
                {
                    reader.IgnoreReadingElement();
                    continue;
                }
                double position = double.Parse(reader.GetAttribute("position") ?? "0", NumberStyles.Float, culture);
                Color color = Color.AutoInternal;
                if (!reader.IsEmptyElement)
                {
                    while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                    {
                        if (reader.NodeType != XmlNodeType.Element)
                            continue;
                        if (reader.LocalName == "color")
                            reader.ReadCT_Color(ref color);
                        else
                            reader.IgnoreReadingElement();
                    }
                }
                var stop = new GradientStop(position, color);
                gradient._stops.Add(ref stop);
            }
            return gradient;
        }

        /// <summary>
        /// Reads the dxf element the reader is on (font, numFmt, fill, alignment, border, protection,
        /// each marking its part of the format as set, as the BIFF12 dxf reader does) and stores it;
        /// returns its dxf id. The reader is left on the end tag.
        /// </summary>
        internal static int ReadDxf(XmlReader reader, ImportContext context, DifferentialFormatStorage differentialFormats)
        {
            StyleFormat styleFormat = StyleFormat.EmptyInternal;
            if (!reader.IsEmptyElement)
            {
                while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                {
                    if (reader.NodeType != XmlNodeType.Element)
                        continue;
                    switch (reader.LocalName)
                    {
                        case "font":
                            ReadFont(reader, ref styleFormat._font);
                            styleFormat._attributes |= StyleFormat.ATTR_FONT;
                            break;
                        case "numFmt":
                            string id = reader.GetAttribute("numFmtId");
                            if (id != null)
                                styleFormat._numFmt._id = int.Parse(id, CultureInfo.InvariantCulture);
                            styleFormat._numFmt._formatString = reader.GetAttribute("formatCode");
                            styleFormat._attributes |= StyleFormat.ATTR_NUMBER_FORMAT;
                            reader.IgnoreReadingElement();
                            break;
                        case "fill":
                            ReadDxfFill(reader, ref styleFormat);
                            styleFormat._attributes |= StyleFormat.ATTR_FILL;
                            break;
                        case "alignment":
                            ReadAlignment(reader, ref styleFormat._alignment);
                            styleFormat._attributes |= StyleFormat.ATTR_ALIGNMENT;
                            reader.IgnoreReadingElement();
                            break;
                        case "border":
                            ReadBorder(reader, context, ref styleFormat._border);
                            styleFormat._attributes |= StyleFormat.ATTR_BORDER;
                            break;
                        case "protection":
                            ReadProtection(reader, ref styleFormat._protection);
                            styleFormat._attributes |= StyleFormat.ATTR_PROTECTION;
                            reader.IgnoreReadingElement();
                            break;
                        default:
                            reader.IgnoreReadingElement();
                            break;
                    }
                }
            }
            // As the BIFF12 dxf reader: a built-in number is not kept as an id.
            if (styleFormat._numFmt._id >= 0 && styleFormat._numFmt._id < 164)
                styleFormat._numFmt._id = int.MinValue;
            return differentialFormats.Import(ref styleFormat);
        }

        // The fill of a dxf: a patternFill (patternType, fgColor as the pattern colour, bgColor as
        // the background, as the fills reader reads them) or a gradientFill.
        private static void ReadDxfFill(XmlReader reader, ref StyleFormat styleFormat)
        {
            if (reader.IsEmptyElement)
                return;
            while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                    continue;
                if (reader.LocalName == "gradientFill")
                {
                    styleFormat._gradientFillEffect = ReadGradientFill(reader);
                    styleFormat._fill._patternType = styleFormat._gradientFillEffect._gradientType == GradientType.Linear ? PatternType.LinearGradient : PatternType.RectangularGradient;
                    continue;
                }
                string patternType = reader.GetAttribute("patternType");
                if (patternType != null)
                    SwitchMapper.ST_PatternType.TryGetValue(patternType, out styleFormat._fill._patternType);
                if (reader.IsEmptyElement)
                    continue;
                while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                {
                    if (reader.NodeType != XmlNodeType.Element)
                        continue;
                    if (reader.LocalName == "bgColor")
                        reader.ReadCT_Color(ref styleFormat._fill._backgroundColor);
                    else if (reader.LocalName == "fgColor")
                        reader.ReadCT_Color(ref styleFormat._fill._patternColor);
                    else
                        reader.IgnoreReadingElement();
                }
            }
        }

        /// <summary>ST_UnderlineValues; single when absent.</summary>
        internal static UnderlineStyle ParseUnderline(string value)
        {
            switch (value)
            {
                case null:
                case "single": return UnderlineStyle.Single;
                case "double": return UnderlineStyle.Double;
                case "singleAccounting": return UnderlineStyle.SingleAccounting;
                case "doubleAccounting": return UnderlineStyle.DoubleAccounting;
                default: return UnderlineStyle.None;
            }
        }

        /// <summary>
        /// Reads the alignment element the reader is on. textRotation 91..180 turns downward
        /// (90 - value, as the BIFF8 reader does), 255 is stacked text.
        /// </summary>
        internal static void ReadAlignment(XmlReader reader, ref Alignment alignment)
        {
            if (!reader.MoveToFirstAttribute())
                return;
            var culture = SpreadsheetHelper.InvariantCultureInfo;
            do
            {
                switch (reader.LocalName)
                {
                    case "horizontal":
                        alignment.HAlignment = ParseHorizontalAlignment(reader.Value);
                        break;
                    case "vertical":
                        alignment.VAlignment = ParseVerticalAlignment(reader.Value);
                        break;
                    case "textRotation":
                        int rotation = int.Parse(reader.Value, culture);
                        alignment.TextRotation = rotation <= 90 || rotation == Alignment.VerticalText ? rotation : 90 - rotation;
                        break;
                    case "wrapText":
                        alignment.WrapText = reader.ReadAttributeAsBoolean();
                        break;
                    case "indent":
                        alignment.Indent = int.Parse(reader.Value, culture);
                        break;
                    case "relativeIndent":
                        alignment.RelativeIndent = int.Parse(reader.Value, culture);
                        break;
                    case "justifyLastLine":
                        alignment.JustifyLastLine = reader.ReadAttributeAsBoolean();
                        break;
                    case "shrinkToFit":
                        alignment.ShrinkToFit = reader.ReadAttributeAsBoolean();
                        break;
                    case "readingOrder":
                        alignment.ReadingOrder = (TextReadingOrder)int.Parse(reader.Value, culture);
                        break;
                }
            }
            while (reader.MoveToNextAttribute());
            reader.MoveToElement();
        }

        /// <summary>ST_HorizontalAlignment; centerContinuous is CenterAcrossSelection.</summary>
        internal static HorizontalAlignment ParseHorizontalAlignment(string value)
        {
            switch (value)
            {
                case "left": return HorizontalAlignment.Left;
                case "center": return HorizontalAlignment.Center;
                case "right": return HorizontalAlignment.Right;
                case "fill": return HorizontalAlignment.Fill;
                case "justify": return HorizontalAlignment.Justify;
                case "centerContinuous": return HorizontalAlignment.CenterAcrossSelection;
                case "distributed": return HorizontalAlignment.Distributed;
                default: return HorizontalAlignment.General;
            }
        }

        /// <summary>ST_VerticalAlignment; bottom when absent or unknown, the schema default.</summary>
        internal static VerticalAlignment ParseVerticalAlignment(string value)
        {
            switch (value)
            {
                case "top": return VerticalAlignment.Top;
                case "center": return VerticalAlignment.Center;
                case "justify": return VerticalAlignment.Justify;
                case "distributed": return VerticalAlignment.Distributed;
                default: return VerticalAlignment.Bottom;
            }
        }

        /// <summary>Reads the protection element the reader is on (locked, hidden).</summary>
        internal static void ReadProtection(XmlReader reader, ref CellProtection protection)
        {
            if (!reader.MoveToFirstAttribute())
                return;
            do
            {
                switch (reader.LocalName)
                {
                    case "locked":
                        protection.Locked = reader.ReadAttributeAsBoolean();
                        break;
                    case "hidden":
                        protection.FormulaHidden = reader.ReadAttributeAsBoolean();
                        break;
                }
            }
            while (reader.MoveToNextAttribute());
            reader.MoveToElement();
        }
    }
}
