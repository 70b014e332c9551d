using System.Collections.Generic;
using System.Security;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
  internal sealed class OleObjectWriter
  {
    /// <summary>
    /// A null collection writes nothing at all. An empty collection still writes an empty
    /// oleObjects element. Pairs are written before single shapes, so the order read in is not
    /// kept.
    /// </summary>
    public static void WriteOleObjects(XmlTextBuilder writer, RelationCollection objects, IReadOnlyDictionary<int, int> shapeIdMap)
    {
      if (objects == null)
        return;

      writer.WriteRaw("<oleObjects>");
      List<RelationPair<ShapeRelation>> pairs = objects.Pairs;
      WritePairs(writer, pairs, shapeIdMap);
      WriteShapes(writer, objects.Shapes, shapeIdMap);
      writer.WriteRaw("</oleObjects>");
    }

    private static void WriteShapes(XmlTextBuilder writer, List<ShapeRelation> shapes, IReadOnlyDictionary<int, int> shapeIdMap)
    {
      foreach (ShapeRelation oleObject in shapes)
      {
        WriteOleObject(writer, oleObject, shapeIdMap);
      }
    }

    private static void WritePairs(XmlTextBuilder writer, List<RelationPair<ShapeRelation>> pairs, IReadOnlyDictionary<int, int> shapeIdMap)
    {
      foreach (RelationPair<ShapeRelation> pair in pairs)
      {
        // The mc namespace is declared on each AlternateContent, so every element stands on its
        // own without a declaration further up.
        writer.WriteRaw("<mc:AlternateContent xmlns:mc=\"");
        writer.WriteRaw("http://schemas.openxmlformats.org/markup-compatibility/2006");
        writer.WriteRaw("\">");
        if (pair.First != null)
        {
          writer.WriteRaw("<mc:Choice");
          // The Requires value is escaped, because raw writing does no escaping of its own.
          if (pair.Id != null)
            writer.WriteRaw(" Requires=\"" + SecurityElement.Escape(pair.Id) + "\"");
          writer.WriteRaw(">");
          WriteOleObject(writer, pair.First, shapeIdMap);
          writer.WriteRaw("</mc:Choice>");
        }
        if (pair.Second != null)
        {
          writer.WriteRaw("<mc:Fallback>");
          WriteOleObject(writer, pair.Second, shapeIdMap);
          writer.WriteRaw("</mc:Fallback>");
        }
        writer.WriteRaw("</mc:AlternateContent>");
      }
    }

    /// <summary>
    /// Attributes are written in a fixed order that can differ from the order read in.
    /// </summary>
    private static void WriteOleObject(XmlTextBuilder writer, ShapeRelation oleObject, IReadOnlyDictionary<int, int> shapeIdMap)
    {
      writer.WriteRaw("<oleObject");
      if (oleObject.Caption != null)
      {
        writer.WriteRaw(" progId=\"");
        writer.WriteRaw(SecurityElement.Escape(oleObject.Caption));
        writer.WriteRaw("\"");
      }
      if (oleObject.Macro != null)
      {
        writer.WriteRaw(" dvAspect=\"");
        writer.WriteRaw(SecurityElement.Escape(oleObject.Macro));
        writer.WriteRaw("\"");
      }
      if (oleObject.Title != null)
      {
        writer.WriteRaw(" link=\"");
        writer.WriteRaw(SecurityElement.Escape(oleObject.Title));
        writer.WriteRaw("\"");
      }
      if (oleObject.Description != null)
      {
        writer.WriteRaw(" oleUpdate=\"");
        writer.WriteRaw(SecurityElement.Escape(oleObject.Description));
        writer.WriteRaw("\"");
      }
      if (oleObject.ShapeId.HasValue)
      {
        writer.WriteRaw(" shapeId=\"");
        int shapeId = oleObject.ShapeId.Value;
        int mappedId;
        // Shape ids are remapped when the map has an entry. For example, a map of {5: 12} writes
        // shapeId="12", and an id with no entry is written unchanged.
        if (shapeIdMap.TryGetValue(shapeId, out mappedId))
          shapeId = mappedId;
        writer.WriteInt(shapeId);
        writer.WriteRaw("\"");
      }
      if (oleObject.RelationId != null)
      {
        writer.WriteRaw(" r:id=\"");
        writer.WriteRaw(SecurityElement.Escape(oleObject.RelationId));
        writer.WriteRaw("\"");
      }
      // Writes a self-closing element when there are no properties.
      if (oleObject.Identity != null)
      {
        writer.WriteRaw(">");
        WriteObjectProperties(writer, oleObject.Identity);
        writer.WriteRaw("</oleObject>");
        return;
      }
      writer.WriteRaw("/>");
    }

    private static void WriteObjectProperties(XmlTextBuilder writer, ShapeIdentity properties)
    {
      if (properties == null)
        return;

      writer.WriteRaw("<objectPr");
      if (properties.Order.HasValue)
      {
        writer.WriteRaw(" defaultSize=\"");
        writer.WriteInt(properties.Order.Value);
        writer.WriteRaw("\"");
      }
      if (properties.Level.HasValue)
      {
        writer.WriteRaw(" autoPict=\"");
        writer.WriteInt(properties.Level.Value);
        writer.WriteRaw("\"");
      }
      if (properties.Id.HasValue)
      {
        writer.WriteRaw(" dde=\"");
        writer.WriteInt(properties.Id.Value);
        writer.WriteRaw("\"");
      }
      if (properties.Name != null)
      {
        writer.WriteRaw(" r:id=\"");
        writer.WriteRaw(SecurityElement.Escape(properties.Name));
        writer.WriteRaw("\"");
      }
      writer.WriteRaw(">");
      // WriteAnchor writes nothing for a null anchor, which leaves objectPr empty.
      WriteAnchor(writer, properties.Anchor);
      writer.WriteRaw("</objectPr>");
    }

    public static void WriteAnchor(XmlTextBuilder writer, TwoCellAnchor anchor)
    {
      if (anchor == null)
        return;

      writer.WriteRaw("<anchor");
      if (anchor.MoveWithCells.HasValue)
      {
        writer.WriteRaw(" moveWithCells=\"");
        writer.WriteInt(anchor.MoveWithCells.Value);
        writer.WriteRaw("\"");
      }
      if (anchor.SizeWithCells.HasValue)
      {
        writer.WriteRaw(" sizeWithCells=\"");
        writer.WriteInt(anchor.SizeWithCells.Value);
        writer.WriteRaw("\"");
      }
      writer.WriteRaw(">");
      WriteMarker(writer, anchor.From, "from");
      WriteMarker(writer, anchor.To, "to");
      writer.WriteRaw("</anchor>");
    }

    /// <summary>
    /// The marker must not be null. Each of the four values is written only when it is set.
    /// </summary>
    private static void WriteMarker(XmlTextBuilder writer, CellMarker marker, string elementName)
    {
      writer.WriteRaw("<");
      writer.WriteRaw(elementName);
      writer.WriteRaw(">");
      if (marker.Column.HasValue)
      {
        writer.WriteRaw("<xdr:col>");
        writer.WriteInt(marker.Column.Value);
        writer.WriteRaw("</xdr:col>");
      }
      if (marker.ColumnOffset.HasValue)
      {
        writer.WriteRaw("<xdr:colOff>");
        writer.WriteLong(marker.ColumnOffset.Value);
        writer.WriteRaw("</xdr:colOff>");
      }
      if (marker.Row.HasValue)
      {
        writer.WriteRaw("<xdr:row>");
        writer.WriteInt(marker.Row.Value);
        writer.WriteRaw("</xdr:row>");
      }
      if (marker.RowOffset.HasValue)
      {
        writer.WriteRaw("<xdr:rowOff>");
        writer.WriteLong(marker.RowOffset.Value);
        writer.WriteRaw("</xdr:rowOff>");
      }
      writer.WriteRaw("</");
      writer.WriteRaw(elementName);
      writer.WriteRaw(">");
    }
  }
}
