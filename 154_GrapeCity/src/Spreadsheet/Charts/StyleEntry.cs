using System.Globalization;
using System.Xml;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// The style of one chart element in a chart style (chartStyle part, CT_StyleEntry): the theme
    /// line, fill, effect and font references, a line width scale, and the shape, text run and text
    /// body properties laid over them.
    /// </summary>
    internal class StyleEntry
    {
        internal StyleReference _lnRef;
        internal double _lineWidthScale;
        internal StyleReference _fillRef;
        internal StyleReference _effectRef;
        internal FontReference _fontRef;
        internal ShapeProperties _spPr;
        internal TextFormat _defRPr;
        internal TextBodyProperties _bodyPr;
        internal StyleEntryModifier _modifier;

        /// <summary>
        /// Reads the element the reader is on (its mods attribute and children) and leaves the
        /// reader past its end tag.
        /// </summary>
        internal void Import(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            var mods = reader.GetAttribute("mods");
            if (mods != null)
            {
                foreach (var mod in mods.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
                {
                    if (mod == "allowNoFillOverride")
                        _modifier |= StyleEntryModifier.AllowNoFillOverride;
                    else if (mod == "allowNoLineOverride")
                        _modifier |= StyleEntryModifier.AllowNoLineOverride;
                }
            }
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
                                _lnRef.Import(reader);
                                break;
                            case "lineWidthScale":
                                // ReadString leaves the reader on the element's end tag, which the
                                // loop's next Read steps over.
                                if (!reader.IsEmptyElement)
                                    _lineWidthScale = double.Parse(reader.ReadString(), NumberStyles.Float, CultureInfo.InvariantCulture);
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
                            default:
                                ImportProperties(reader, packagePart, context);
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        return;
                }
            }
        }

        private void ImportProperties(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            switch (reader.LocalName)
            {
                case "spPr":
                    _spPr = new ShapeProperties(true);
                    _spPr.Import(reader, packagePart, context, null);
                    break;
                case "defRPr":
                    _defRPr = new TextFormat();
                    _defRPr.Import(reader, packagePart, context);
                    break;
                case "bodyPr":
                    _bodyPr = new TextBodyProperties();
                    _bodyPr.ReadFromXml(reader, packagePart, context.UnitConverter);
                    break;
                default:
                    OpenXmlHelper.IgnoreReadingElement(reader);
                    break;
            }
        }

        /// <summary>
        /// Writes the entry as cs:name, in the order of the chart style schema.
        /// </summary>
        internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, string name)
        {
            writer.WriteStartElement("cs", name, null);
            var mods = (_modifier & StyleEntryModifier.AllowNoFillOverride) != 0 ? "allowNoFillOverride" : null;
            if ((_modifier & StyleEntryModifier.AllowNoLineOverride) != 0)
                mods = mods == null ? "allowNoLineOverride" : mods + " allowNoLineOverride";
            if (mods != null)
                writer.WriteAttributeString("mods", mods);
            _lnRef.Export(writer, "lnRef", "cs");
            if (_lineWidthScale != 0)
                writer.WriteElementString("cs", "lineWidthScale", null, _lineWidthScale.ToString(CultureInfo.InvariantCulture));
            _fillRef.Export(writer, "fillRef", "cs");
            _effectRef.Export(writer, "effectRef", "cs");
            _fontRef.Export(writer, "fontRef", "cs");
            if (_spPr != null)
            {
                int rImageId = 0;
                _spPr.Export(writer, packagePart, context, ref rImageId, parent, false, "spPr", "cs");
            }
            if (_defRPr != null)
            {
                int drawingIdCounter = 0;
                _defRPr.Export(writer, packagePart, context, false, ref drawingIdCounter, "defRPr", "cs");
            }
            _bodyPr?.WriteToXml(writer, packagePart, context, "cs");
            writer.WriteEndElement();
        }
    }
}
