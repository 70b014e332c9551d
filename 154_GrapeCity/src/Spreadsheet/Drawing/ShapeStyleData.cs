using System.Xml;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// A shape's style (style, CT_ShapeStyle): the theme's line, fill and effect matrix entries and
    /// font it refers to, each with its colour. A value: shapes and their copies hold their own.
    /// </summary>
    internal struct ShapeStyleData
    {
        internal StyleReference _lineRef;
        internal StyleReference _fillRef;
        internal StyleReference _effectRef;
        internal FontReference _fontRef;

        /// <summary>
        /// The text format the style's font reference gives: the theme font it follows (major or
        /// minor latin) and, unless it is the default, its colour as the fill; null when the style
        /// names no font (ShapeProperties.GetTextFormat resolves the same reference with a workbook).
        /// </summary>
        internal GrapeCity.Drawing.TextFormat GetTextFormat()
        {
            if (_fontRef._idx == ThemeFont.None)
                return null;
            var format = new GrapeCity.Drawing.TextFormat();
            format.m_x(null, _fontRef._idx);
            if (!_fontRef._color.IsDefault())
                format.Fill = new GrapeCity.Drawing.SolidColorBrush(_fontRef._color);
            return format;
        }

        /// <summary>Reads the style element the reader is on: lnRef, fillRef, effectRef and fontRef.</summary>
        internal void Import(XmlReader reader)
        {
            if (reader.IsEmptyElement)
                return;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case "lnRef":
                                _lineRef.Import(reader);
                                break;
                            case "fillRef":
                                _fillRef.Import(reader);
                                break;
                            case "effectRef":
                                _effectRef.Import(reader);
                                break;
                            case "fontRef":
                                _fontRef.Import(reader);
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        return;
                }
            }
        }

        /// <summary>
        /// Writes prefix:style with the four references in the schema's order; a style that refers
        /// to nothing (none set, as on a shape never given one) is not written.
        /// </summary>
        internal void Export(XmlWriter writer, string prefix)
        {
            if (_lineRef._idx == 0 && _lineRef._color.IsDefault()
                && _fillRef._idx == 0 && _fillRef._color.IsDefault()
                && _effectRef._idx == 0 && _effectRef._color.IsDefault()
                && _fontRef._idx == ThemeFont.None && _fontRef._color.IsDefault())
                return;
            writer.WriteStartElement(prefix, "style", null);
            _lineRef.Export(writer, "lnRef");
            _fillRef.Export(writer, "fillRef");
            _effectRef.Export(writer, "effectRef");
            _fontRef.Export(writer, "fontRef");
            writer.WriteEndElement();
        }
    }
}
