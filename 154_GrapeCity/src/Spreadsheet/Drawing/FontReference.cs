using System.Xml;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// A style's font reference (DrawingML CT_FontReference, fontRef): which theme font (major,
    /// minor or none) and the colour text takes from the style.
    /// </summary>
    internal struct FontReference
    {
        internal ThemeFont _idx;
        internal SchemeColor _color;

        internal FontReference(ThemeFont idx, SchemeColor schemeColor)
        {
            _idx = idx;
            _color = schemeColor;
        }

        internal void Export(XmlWriter writer, string name, string prefix = "a")
        {
            writer.WriteStartElement(prefix, name, null);
            writer.WriteAttributeString("idx", _idx == ThemeFont.Major ? "major" : _idx == ThemeFont.Minor ? "minor" : "none");
            _color.Export(writer, null, prefix);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the idx attribute and the colour child of the element the reader is on, and leaves
        /// the reader past it.
        /// </summary>
        internal void Import(XmlReader reader)
        {
            var empty = reader.IsEmptyElement;
            switch (reader.GetAttribute("idx"))
            {
                case "major":
                    _idx = ThemeFont.Major;
                    break;
                case "minor":
                    _idx = ThemeFont.Minor;
                    break;
                default:
                    _idx = ThemeFont.None;
                    break;
            }
            if (empty)
                return;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case "hslClr":
                            case "sysClr":
                            case "prstClr":
                            case "srgbClr":
                            case "schemeClr":
                            case "scrgbClr":
                            case "styleClr":
                                _color.Import(reader);
                                break;
                            default:
                                OpenXmlHelper.IgnoreReadingElement(reader);
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        return;
                }
            }
        }
    }
}
