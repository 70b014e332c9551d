/*
 * Parses the oleObjects section of a worksheet from an XmlChunkReader into a RelationCollection.
 * ReadOleObjects walks the children of the current element. It sends each mc:AlternateContent
 * block to ReadAlternateContent, which fills a RelationPair from mc:Choice and mc:Fallback, and
 * each bare oleObject to ReadOleObject. Every level follows one pattern: copy the current
 * element's attributes, remember reader.depth, then read until the depth falls back to that level
 * or an unexpected end tag appears. Recognised child start tags go down to the next level:
 * oleObject, objectPr, anchor, then the from/to markers. All helpers advance the same reader, so
 * each returns positioned on the node that ended it, and callers may inspect that node.
 */
using System;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
  internal sealed class OleObjectReader
  {
    public static void ReadOleObjects(XmlChunkReader reader, RelationCollection objects)
    {
      // This is the depth of the oleObjects element itself; any node at this depth or shallower
      // ends the section.
      int depth = reader.depth;
      while (reader.Read())
      {
        if (reader.depth <= depth)
          break;

        switch (reader.nodeKind)
        {
          case TagPosition.Start:
          case TagPosition.StartEnd:
            // Start tags and self-closing tags are handled the same way.
            string name = reader.Value;
            if (NameEquals(name, "mc:AlternateContent"))
            {
              var pair = new RelationPair<ShapeRelation>();
              ReadAlternateContent(reader, pair);
              // Pairs and bare shapes go into separate lists, so their interleaving is not kept;
              // OleObjectWriter writes all pairs before all bare shapes.
              objects.Pairs.Add(pair);
            }
            else if (NameEquals(name, "oleObject"))
            {
              var oleObject = new ShapeRelation();
              ReadOleObject(reader, oleObject);
              objects.Shapes.Add(oleObject);
            }
            break;
          case TagPosition.End:
            string endName = reader.Value;
            // End tags of the two handled child kinds are passed over; any other end tag stops
            // reading.
            if (!NameEquals(endName, "mc:AlternateContent") && !NameEquals(endName, "oleObject"))
              return;
            break;
        }
      }
    }

    private static void ReadAlternateContent(XmlChunkReader reader, RelationPair<ShapeRelation> pair)
    {
      int depth = reader.depth;
      while (reader.Read())
      {
        if (reader.depth <= depth)
          break;

        switch (reader.nodeKind)
        {
          case TagPosition.Start:
          case TagPosition.StartEnd:
            string name = reader.Value;
            if (NameEquals(name, "mc:Choice"))
            {
              var choice = new ShapeRelation();
              // Requires is passed by ref so ReadChoice replaces pair.Id only when the attribute
              // is present; otherwise the current Id is kept.
              string requires = pair.Id;
              ReadChoice(reader, choice, ref requires);
              pair.Id = requires;
              pair.First = choice;
              // ReadChoice can return while positioned on the closing mc:AlternateContent tag;
              // checking for it here stops this loop from reading past the block.
              if (NameEquals(reader.Value, "mc:AlternateContent") && reader.nodeKind == TagPosition.End)
                return;
            }
            else if (NameEquals(name, "mc:Fallback"))
            {
              var fallback = new ShapeRelation();
              ReadFallback(reader, fallback);
              pair.Second = fallback;
              if (NameEquals(reader.Value, "mc:AlternateContent") && reader.nodeKind == TagPosition.End)
                return;
            }
            break;
          case TagPosition.End:
            string endName = reader.Value;
            // Closing tags of Choice and Fallback are expected here; any other end tag ends the
            // block.
            if (!NameEquals(endName, "mc:Choice") && !NameEquals(endName, "mc:Fallback"))
              return;
            break;
        }
      }
    }

    private static void ReadChoice(XmlChunkReader reader, ShapeRelation oleObject, ref string requires)
    {
      // Of the mc:Choice attributes, only Requires is kept; if it repeats, the last value wins.
      if (reader.MoveToNextAttribute())
      {
        do
        {
          if (NameEquals(reader.AttributeName(), "Requires"))
            requires = reader.AttributeValue();
        } while (reader.ReadAttribute());
      }

      // Every oleObject inside the Choice is read into the same ShapeRelation, so a later one
      // overwrites attributes set by an earlier one.
      int depth = reader.depth;
      while (reader.Read())
      {
        if (reader.depth <= depth)
          break;

        switch (reader.nodeKind)
        {
          case TagPosition.Start:
          case TagPosition.StartEnd:
            if (NameEquals(reader.Value, "oleObject"))
              ReadOleObject(reader, oleObject);
            break;
          case TagPosition.End:
            if (!NameEquals(reader.Value, "oleObject"))
              return;
            break;
        }
      }
    }

    private static void ReadFallback(XmlChunkReader reader, ShapeRelation oleObject)
    {
      // Works like ReadChoice except that mc:Fallback attributes are not read.
      int depth = reader.depth;
      while (reader.Read())
      {
        if (reader.depth <= depth)
          break;

        switch (reader.nodeKind)
        {
          case TagPosition.Start:
          case TagPosition.StartEnd:
            if (NameEquals(reader.Value, "oleObject"))
              ReadOleObject(reader, oleObject);
            break;
          case TagPosition.End:
            if (!NameEquals(reader.Value, "oleObject"))
              return;
            break;
        }
      }
    }

    private static void ReadOleObject(XmlChunkReader reader, ShapeRelation oleObject)
    {
      // r:id goes to RelationId and shapeId is parsed as an integer into ShapeId. progId,
      // dvAspect, link and oleUpdate are kept as raw strings in Caption, Macro, Title and
      // Description, which OleObjectWriter reads back. Other attributes are ignored.
      if (reader.MoveToNextAttribute())
      {
        do
        {
          string name = reader.AttributeName();
          if (NameEquals(name, "r:id"))
            oleObject.RelationId = reader.AttributeValue();
          else if (NameEquals(name, "shapeId"))
            oleObject.ShapeId = reader.ParseIntValue();
          else if (NameEquals(name, "progId"))
            oleObject.Caption = reader.AttributeValue();
          else if (NameEquals(name, "dvAspect"))
            oleObject.Macro = reader.AttributeValue();
          else if (NameEquals(name, "link"))
            oleObject.Title = reader.AttributeValue();
          else if (NameEquals(name, "oleUpdate"))
            oleObject.Description = reader.AttributeValue();
        } while (reader.ReadAttribute());
      }

      int depth = reader.depth;
      while (reader.Read())
      {
        if (reader.depth <= depth)
          break;

        switch (reader.nodeKind)
        {
          case TagPosition.Start:
          case TagPosition.StartEnd:
            // Only objectPr children are read, and a second objectPr replaces the first one's
            // Identity.
            if (NameEquals(reader.Value, "objectPr"))
            {
              var properties = new ShapeIdentity();
              ReadObjectProperties(reader, properties);
              oleObject.Identity = properties;
            }
            break;
          case TagPosition.End:
            if (!NameEquals(reader.Value, "objectPr"))
              return;
            break;
        }
      }
    }

    private static void ReadObjectProperties(XmlChunkReader reader, ShapeIdentity properties)
    {
      // r:id goes to Name; defaultSize, autoPict and dde are parsed as integers into Order, Level
      // and Id, the same mapping OleObjectWriter reverses.
      if (reader.MoveToNextAttribute())
      {
        do
        {
          string name = reader.AttributeName();
          if (NameEquals(name, "r:id"))
            properties.Name = reader.AttributeValue();
          else if (NameEquals(name, "defaultSize"))
            properties.Order = reader.ParseIntValue();
          else if (NameEquals(name, "autoPict"))
            properties.Level = reader.ParseIntValue();
          else if (NameEquals(name, "dde"))
            properties.Id = reader.ParseIntValue();
        } while (reader.ReadAttribute());
      }

      int depth = reader.depth;
      while (reader.Read())
      {
        if (reader.depth <= depth)
          break;

        switch (reader.nodeKind)
        {
          case TagPosition.Start:
          case TagPosition.StartEnd:
            if (NameEquals(reader.Value, "anchor"))
            {
              var anchor = new TwoCellAnchor();
              ReadAnchor(reader, anchor);
              properties.Anchor = anchor;
            }
            break;
          case TagPosition.End:
            if (!NameEquals(reader.Value, "anchor"))
              return;
            break;
        }
      }
    }

    /// <summary>
    /// This method is public so other readers can parse an anchor element. It reads moveWithCells
    /// and sizeWithCells as integers, then fills From and To from the matching child elements.
    /// </summary>
    public static void ReadAnchor(XmlChunkReader reader, TwoCellAnchor anchor)
    {
      if (reader.MoveToNextAttribute())
      {
        do
        {
          string name = reader.AttributeName();
          if (NameEquals(name, "moveWithCells"))
            anchor.MoveWithCells = reader.ParseIntValue();
          else if (NameEquals(name, "sizeWithCells"))
            anchor.SizeWithCells = reader.ParseIntValue();
        } while (reader.ReadAttribute());
      }

      int depth = reader.depth;
      while (reader.Read())
      {
        if (reader.depth <= depth)
          break;

        switch (reader.nodeKind)
        {
          case TagPosition.Start:
          case TagPosition.StartEnd:
            string name = reader.Value;
            if (NameEquals(name, "from"))
            {
              var from = new CellMarker();
              ReadMarker(reader, from);
              anchor.From = from;
            }
            else if (NameEquals(name, "to"))
            {
              var to = new CellMarker();
              ReadMarker(reader, to);
              anchor.To = to;
            }
            break;
          case TagPosition.End:
            string endName = reader.Value;
            if (!NameEquals(endName, "from") && !NameEquals(endName, "to"))
              return;
            break;
        }
      }
    }

    /// <summary>
    /// Markers have no attributes of their own; each of the four child elements is parsed from its
    /// text as an integer, and the offsets are cast to long.
    /// </summary>
    private static void ReadMarker(XmlChunkReader reader, CellMarker marker)
    {
      int depth = reader.depth;
      while (reader.Read())
      {
        if (reader.depth <= depth)
          break;

        switch (reader.nodeKind)
        {
          case TagPosition.Start:
          case TagPosition.StartEnd:
            string name = reader.Value;
            if (NameEquals(name, "xdr:col"))
              marker.Column = reader.ParseTextInt();
            else if (NameEquals(name, "xdr:colOff"))
              marker.ColumnOffset = (long)reader.ParseTextInt();
            else if (NameEquals(name, "xdr:row"))
              marker.Row = reader.ParseTextInt();
            else if (NameEquals(name, "xdr:rowOff"))
              marker.RowOffset = (long)reader.ParseTextInt();
            break;
          case TagPosition.End:
            string endName = reader.Value;
            // Closing tags of the four marker children are expected; any other end tag ends the
            // marker.
            if (!NameEquals(endName, "xdr:col") && !NameEquals(endName, "xdr:colOff") && !NameEquals(endName, "xdr:row") && !NameEquals(endName, "xdr:rowOff"))
              return;
            break;
        }
      }
    }

    /// <summary>
    /// The comparison is ordinal and case-sensitive, so "OleObject" does not match "oleObject" and
    /// prefixes must match exactly.
    /// </summary>
    private static bool NameEquals(string name, string expected)
    {
      return string.Equals(name, expected, StringComparison.Ordinal);
    }
  }
}
