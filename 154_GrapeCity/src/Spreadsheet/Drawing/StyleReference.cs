using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO.OpenXml;
#if PORTABLE_SERVER
using GrapeCity.Common.Xml;
#else
using System.Xml;
#endif
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Core;
using System;

namespace GrapeCity.Spreadsheet.Drawing
{
    internal struct StyleReference
    {
        internal int _idx;
        internal SchemeColor _color;

        internal StyleReference(int idx, SchemeColor schemeColor)
        {
            this._idx = idx;
            this._color = schemeColor;
        }

        internal int Index { get { return _idx - 1; } set { _idx = value + 1; } }

        internal void Export(XmlWriter writer, string name, string prefix = "a")
        {
            writer.WriteStartElement(prefix, name, null);
            writer.WriteAttributeString("idx", _idx.ToString(SpreadsheetHelper.InvariantCultureInfo));
            _color.Export(writer, null, prefix);
            writer.WriteEndElement();
        }

        internal void Import(XmlReader reader)
        {
            var empty = reader.IsEmptyElement;

            _idx = Int32.Parse(reader.GetAttribute("idx"), SpreadsheetHelper.InvariantCultureInfo);

            if (!empty)
            {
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

    // The idx a style reference (a:effectRef, a:fillRef, a:lnRef) holds when it names no entry of the
    // theme's style matrix: 0, as ShapeStyleData.IsEmpty reads it.
    internal static class ThemeEffect { internal const int None = 0; }
    internal static class ThemeFill { internal const int None = 0; }
    internal static class ThemeLine { internal const int None = 0; }
}
