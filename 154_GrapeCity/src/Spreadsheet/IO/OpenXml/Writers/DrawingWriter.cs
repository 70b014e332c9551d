using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Writers
{
  /// <summary>
  /// Writes a sheet's drawing (xdr:wsDr), the counterpart of DrawingReader.
  /// </summary>
  internal class DrawingWriter
  {
    private const string SpreadsheetDrawingNamespace = "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing";

    /// <summary>
    /// The wsDr element with the first count objects, each in the anchor DrawingReader reads it from (its _anchor:
    /// twoCellAnchor, with editAs for a placement other than move-and-size; oneCellAnchor; absoluteAnchor), the
    /// object itself and its clientData. An object that asks for it (a chartex chart) is written inside
    /// mc:AlternateContent, a form control inside the a14 one, as GroupShape writes its form controls. rId is the
    /// part's next relationship id, taken on by the objects' pictures and charts.
    /// </summary>
    internal static void SaveWsDr(XmlWriter writer, PackagePart packagePart, ExportContext context, Worksheet worksheet, DrawingObject[] drawingObjects, int count, int rId)
    {
      writer.WriteStartElement("xdr", "wsDr", SpreadsheetDrawingNamespace);
      writer.WriteAttributeString("xmlns", "a", null, "http://schemas.openxmlformats.org/drawingml/2006/main");
      for (int i = 0; i < count; i++)
      {
        DrawingObject drawingObject = drawingObjects[i];
        if (drawingObject == null || !drawingObject.CanExport(context))
          continue;
        if (drawingObject.IsAlternatingContentSupported(out string nsPrefix, out string @namespace))
        {
          int choiceId = rId;
          OpenXmlHelper.WriteAlternateContent(writer, nsPrefix, @namespace,
            () => WriteAnchor(writer, packagePart, context, drawingObject, ref choiceId), () => { });
          rId = choiceId;
        }
        else if (drawingObject is Shape shape && shape.Type == ShapeType.FormControl)
        {
          OpenXmlHelper.WriteStartAlternateContent(writer);
          WriteAnchor(writer, packagePart, context, drawingObject, ref rId);
          OpenXmlHelper.WriteEndAlternateContent(writer);
        }
        else
        {
          WriteAnchor(writer, packagePart, context, drawingObject, ref rId);
        }
      }
      writer.WriteEndElement();
    }

    private static void WriteAnchor(XmlWriter writer, PackagePart packagePart, ExportContext context, DrawingObject drawingObject, ref int rId)
    {
      var unitConverter = context.UnitConverter;
      AnchorPoint start = drawingObject._startAnchorPoint, end = drawingObject._endAnchorPoint;
      switch (drawingObject._anchor)
      {
        case Placement.Move:
          writer.WriteStartElement("xdr", "oneCellAnchor", null);
          WriteAnchorPoint(writer, unitConverter, "from", start);
          new GrapeCity.Drawing.Point(end.ColumnOffset, end.RowOffset).WriteXml(writer, unitConverter, "xdr", "ext", true);
          break;
        case Placement.FreeFloating:
          writer.WriteStartElement("xdr", "absoluteAnchor", null);
          new GrapeCity.Drawing.Point(start.ColumnOffset, start.RowOffset).WriteXml(writer, unitConverter, "xdr", "pos", false);
          new GrapeCity.Drawing.Point(end.ColumnOffset, end.RowOffset).WriteXml(writer, unitConverter, "xdr", "ext", true);
          break;
        default:
          writer.WriteStartElement("xdr", "twoCellAnchor", null);
          if (drawingObject._placement == Placement.Move)
            writer.WriteAttributeString("editAs", "oneCell");
          else if (drawingObject._placement == Placement.FreeFloating)
            writer.WriteAttributeString("editAs", "absolute");
          WriteAnchorPoint(writer, unitConverter, "from", start);
          WriteAnchorPoint(writer, unitConverter, "to", end);
          break;
      }
      drawingObject.Export(writer, packagePart, context, ref rId, true, "xdr");
      writer.WriteStartElement("xdr", "clientData", null);
      if ((drawingObject._clientData & ClientData.Locked) == 0)
        writer.WriteAttributeString("fLocksWithSheet", "0");
      if ((drawingObject._clientData & ClientData.Print) == 0)
        writer.WriteAttributeString("fPrintsWithSheet", "0");
      writer.WriteEndElement();
      writer.WriteEndElement();
    }

    // col, colOff, row, rowOff (offsets in EMU), as OpenXmlHelper.ReadAnchorPoint reads them back.
    private static void WriteAnchorPoint(XmlWriter writer, UnitConverter unitConverter, string localName, AnchorPoint point)
    {
      var culture = SpreadsheetHelper.InvariantCultureInfo;
      writer.WriteStartElement("xdr", localName, null);
      writer.WriteElementString("xdr", "col", null, point.Column.ToString(culture));
      writer.WriteElementString("xdr", "colOff", null, unitConverter.PixelsToEmus(point.ColumnOffset).ToString(culture));
      writer.WriteElementString("xdr", "row", null, point.Row.ToString(culture));
      writer.WriteElementString("xdr", "rowOff", null, unitConverter.PixelsToEmus(point.RowOffset).ToString(culture));
      writer.WriteEndElement();
    }
  }
}
