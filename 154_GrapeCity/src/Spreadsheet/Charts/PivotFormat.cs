/*
 * Holds one pivot chart format entry: an index, shape properties, text properties, a marker and a
 * single data label. It reads these from a pivotFmt element and writes them back in the same
 * element order.
 */
namespace GrapeCity.Spreadsheet.Charts
{
    using GrapeCity.Spreadsheet.Drawing;
    using System.Xml;
    using GrapeCity.Drawing;
    using GrapeCity.IO.Packaging;
    using GrapeCity.Spreadsheet.IO.OpenXml;
    using GrapeCity.Spreadsheet.IO.OpenXml.Writers;

    internal class PivotFormat
    {
        uint _idx;
        ShapeProperties _spPr;
        TextDocument _txPr;
        Marker _marker;
        DataLabel _dLbl;

        internal void Import(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            // The reader starts on pivotFmt and returns at the first EndElement it meets, so each
            // child handler must leave the reader past its own element.
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case "idx":
                                _idx = (uint)reader.GetValAttributeAsUInt();
                                break;
                            case "spPr":
                                _spPr = new ShapeProperties(false);
                                _spPr.Import(reader, packagePart, context, null);
                                break;
                            case "txPr":
                                _txPr = new TextDocument(true);
                                _txPr.ReadBody(reader, packagePart, context, context.Worksheet, false);
                                break;
                            case "marker":
                                _marker = Marker.Import(reader, packagePart, context);
                                break;
                            case "dLbl":
                                _dLbl = new DataLabel();
                                _dLbl.Import(reader, packagePart, context);
                                break;
                            default:
                                // Unknown children are skipped so the rest of the entry still
                                // loads.
                                reader.IgnoreReadingElement();
                                break;
                        }
                        break;

                    case XmlNodeType.EndElement:
                        return;
                }
            }
        }

        internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, string prefix = "c")
        {
            writer.WriteStartElement(prefix, "pivotFmt", null);

            // An index of 0 is omitted on export.
            if (_idx != 0)
                OpenXmlHelper.WritePropertyWithVal(writer, "idx", _idx, prefix);

            int rImageId = 0;
            if (_spPr != null)
            {
                // A fresh blip id is requested before the shape properties and again before the
                // text, and the data label receives the last one requested.
                rImageId = context.RequestExportedBlipId();
                _spPr.Export(writer, packagePart, context, ref rImageId, parent, false, "spPr", prefix);
            }

            if (_txPr != null)
            {
                rImageId = context.RequestExportedBlipId();
                _txPr.WriteBody(writer, packagePart, context, false, ref rImageId, "txPr", prefix, false);
            }

            _marker?.Export(writer, packagePart, context, parent, prefix);

            _dLbl?.Export(writer, packagePart, context, parent, null, ref rImageId, prefix);

            writer.WriteEndElement();
        }
    }
}
