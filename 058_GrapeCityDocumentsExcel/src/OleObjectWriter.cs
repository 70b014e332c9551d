/*
 * Writes a RelationCollection back out as an oleObjects XML fragment, reversing OleObjectReader.
 * WriteOleObjects emits every mc:AlternateContent pair first and then every bare oleObject, each
 * through WriteOleObject. WriteOleObject nests objectPr, anchor and the from/to markers below it.
 * Markup is built from literal strings on the XmlByteWriter, so string attribute values go through
 * SecurityElement.Escape while numbers go through WriteValue. Shape ids are renumbered through
 * shapeIdMap on output; ids that have no mapping are written unchanged.
 */
using System.Collections.Generic;
using System.Security;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
  internal sealed class OleObjectWriter
  {
    public static void WriteOleObjects(XmlByteWriter writer, RelationCollection objects, IReadOnlyDictionary<int, int> shapeIdMap)
    {
      // A null collection writes nothing, not even an empty oleObjects element.
      if (objects == null)
        return;

      writer.WriteString("<oleObjects>");
      List<RelationPair<ShapeRelation>> pairs = objects.Pairs;
      WritePairs(writer, pairs, shapeIdMap);
      WriteShapes(writer, objects.Shapes, shapeIdMap);
      writer.WriteString("</oleObjects>");
    }

    private static void WriteShapes(XmlByteWriter writer, List<ShapeRelation> shapes, IReadOnlyDictionary<int, int> shapeIdMap)
    {
      foreach (ShapeRelation oleObject in shapes)
      {
        WriteOleObject(writer, oleObject, shapeIdMap);
      }
    }

    private static void WritePairs(XmlByteWriter writer, List<RelationPair<ShapeRelation>> pairs, IReadOnlyDictionary<int, int> shapeIdMap)
    {
      foreach (RelationPair<ShapeRelation> pair in pairs)
      {
        // The markup-compatibility namespace is declared on each AlternateContent element, so the
        // fragment does not depend on an outer declaration of mc.
        writer.WriteString("<mc:AlternateContent xmlns:mc=\"");
        writer.WriteString("http://schemas.openxmlformats.org/markup-compatibility/2006");
        writer.WriteString("\">");
        // A pair with only a Choice or only a Fallback writes just the part it has; a pair with
        // neither gives an empty AlternateContent element.
        if (pair.First != null)
        {
          writer.WriteString("<mc:Choice");
          if (pair.Id != null)
            writer.WriteString(" Requires=\"" + SecurityElement.Escape(pair.Id) + "\"");
          writer.WriteString(">");
          WriteOleObject(writer, pair.First, shapeIdMap);
          writer.WriteString("</mc:Choice>");
        }
        if (pair.Second != null)
        {
          writer.WriteString("<mc:Fallback>");
          WriteOleObject(writer, pair.Second, shapeIdMap);
          writer.WriteString("</mc:Fallback>");
        }
        writer.WriteString("</mc:AlternateContent>");
      }
    }

    private static void WriteOleObject(XmlByteWriter writer, ShapeRelation oleObject, IReadOnlyDictionary<int, int> shapeIdMap)
    {
      // Attributes are written in a fixed order: progId, dvAspect, link, oleUpdate, shapeId, r:id.
      // Each is left out when its property is null.
      writer.WriteString("<oleObject");
      if (oleObject.Caption != null)
      {
        writer.WriteString(" progId=\"");
        writer.WriteString(SecurityElement.Escape(oleObject.Caption));
        writer.WriteString("\"");
      }
      if (oleObject.Macro != null)
      {
        writer.WriteString(" dvAspect=\"");
        writer.WriteString(SecurityElement.Escape(oleObject.Macro));
        writer.WriteString("\"");
      }
      if (oleObject.Title != null)
      {
        writer.WriteString(" link=\"");
        writer.WriteString(SecurityElement.Escape(oleObject.Title));
        writer.WriteString("\"");
      }
      if (oleObject.Description != null)
      {
        writer.WriteString(" oleUpdate=\"");
        writer.WriteString(SecurityElement.Escape(oleObject.Description));
        writer.WriteString("\"");
      }
      if (oleObject.ShapeId.HasValue)
      {
        writer.WriteString(" shapeId=\"");
        int shapeId = oleObject.ShapeId.Value;
        int mappedId;
        // Example: with shapeIdMap {1025: 2049}, a ShapeId of 1025 is written as 2049, while 1030
        // has no entry and stays 1030.
        if (shapeIdMap.TryGetValue(shapeId, out mappedId))
          shapeId = mappedId;
        writer.WriteValue(shapeId);
        writer.WriteString("\"");
      }
      if (oleObject.RelationId != null)
      {
        writer.WriteString(" r:id=\"");
        writer.WriteString(SecurityElement.Escape(oleObject.RelationId));
        writer.WriteString("\"");
      }
      // With Identity set the element gets child content and a closing tag; without it the element
      // is self-closing.
      if (oleObject.Identity != null)
      {
        writer.WriteString(">");
        WriteObjectProperties(writer, oleObject.Identity);
        writer.WriteString("</oleObject>");
        return;
      }
      writer.WriteString("/>");
    }

    private static void WriteObjectProperties(XmlByteWriter writer, ShapeIdentity properties)
    {
      if (properties == null)
        return;

      // Order, Level, Id and Name become defaultSize, autoPict, dde and r:id, reversing the
      // reader's mapping; each is left out when unset.
      writer.WriteString("<objectPr");
      if (properties.Order.HasValue)
      {
        writer.WriteString(" defaultSize=\"");
        writer.WriteValue(properties.Order.Value);
        writer.WriteString("\"");
      }
      if (properties.Level.HasValue)
      {
        writer.WriteString(" autoPict=\"");
        writer.WriteValue(properties.Level.Value);
        writer.WriteString("\"");
      }
      if (properties.Id.HasValue)
      {
        writer.WriteString(" dde=\"");
        writer.WriteValue(properties.Id.Value);
        writer.WriteString("\"");
      }
      if (properties.Name != null)
      {
        writer.WriteString(" r:id=\"");
        writer.WriteString(SecurityElement.Escape(properties.Name));
        writer.WriteString("\"");
      }
      writer.WriteString(">");
      // WriteAnchor writes nothing for a null Anchor, which leaves objectPr empty.
      WriteAnchor(writer, properties.Anchor);
      writer.WriteString("</objectPr>");
    }

    /// <summary>
    /// This method is public so other writers can emit an anchor. Nothing is written for a null
    /// anchor; otherwise the flags come first, then from before to, each only when set.
    /// </summary>
    public static void WriteAnchor(XmlByteWriter writer, TwoCellAnchor anchor)
    {
      if (anchor == null)
        return;

      writer.WriteString("<anchor");
      if (anchor.MoveWithCells.HasValue)
      {
        writer.WriteString(" moveWithCells=\"");
        writer.WriteValue(anchor.MoveWithCells.Value);
        writer.WriteString("\"");
      }
      if (anchor.SizeWithCells.HasValue)
      {
        writer.WriteString(" sizeWithCells=\"");
        writer.WriteValue(anchor.SizeWithCells.Value);
        writer.WriteString("\"");
      }
      writer.WriteString(">");
      if (anchor.From != null)
        WriteMarker(writer, anchor.From, "from");
      if (anchor.To != null)
        WriteMarker(writer, anchor.To, "to");
      writer.WriteString("</anchor>");
    }

    /// <summary>
    /// elementName supplies the wrapper tag. The four xdr children are written only when set, in
    /// col, colOff, row, rowOff order.
    /// </summary>
    private static void WriteMarker(XmlByteWriter writer, CellMarker marker, string elementName)
    {
      writer.WriteString("<");
      writer.WriteString(elementName);
      writer.WriteString(">");
      if (marker.Column.HasValue)
      {
        writer.WriteString("<xdr:col>");
        writer.WriteValue(marker.Column.Value);
        writer.WriteString("</xdr:col>");
      }
      if (marker.ColumnOffset.HasValue)
      {
        writer.WriteString("<xdr:colOff>");
        writer.WriteValue(marker.ColumnOffset.Value);
        writer.WriteString("</xdr:colOff>");
      }
      if (marker.Row.HasValue)
      {
        writer.WriteString("<xdr:row>");
        writer.WriteValue(marker.Row.Value);
        writer.WriteString("</xdr:row>");
      }
      if (marker.RowOffset.HasValue)
      {
        writer.WriteString("<xdr:rowOff>");
        writer.WriteValue(marker.RowOffset.Value);
        writer.WriteString("</xdr:rowOff>");
      }
      writer.WriteString("</");
      writer.WriteString(elementName);
      writer.WriteString(">");
    }
  }
}
