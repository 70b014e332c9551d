/*
 * Reads a spreadsheet drawing part into a WorksheetDrawing. Load walks the anchor elements under
 * the root, or under a graphic/graphicData wrapper, and passes each one to ReadShapeWithAnchor
 * with an anchor kind and a default placement. ReadShapeWithAnchor reads the anchor's position
 * children, its client flags and its shape, then sets the shape's start and end anchor points from
 * the anchor kind and the final placement before handing the shape to the drawing.
 * ReadAlternateContent takes a shape from the Choice branch of an AlternateContent block and is
 * also reachable from other readers. When the drawing ends up with no chart objects, the resolver
 * is asked to remove it from its worksheet.
 */
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using System.Xml;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Readers
{
  internal sealed class DrawingReader : PackagePartReader<WorksheetDrawing>
  {
    /// <summary>
    /// The reader comes from GetReader already on the root element and keeps whitespace, so
    /// non-element nodes have to be skipped by hand in the loops below.
    /// </summary>
    public override WorksheetDrawing Load(PackagePart packagePart, ImportContext context, WorksheetDrawing drawing)
    {
      using XmlReader reader = GetReader(packagePart, false);
      var worksheet = drawing.Worksheet;

      // A root named graphic is unwrapped: the reader steps to the first child element, returns
      // the drawing unchanged unless that child is a non-empty graphicData, and then steps to
      // graphicData's first child element.
      if(reader.LocalName == "graphic")
      {
        while(reader.Read() && reader.NodeType != XmlNodeType.Element);

        if(reader.LocalName != "graphicData" || reader.IsEmptyElement)
          return drawing;

        while(reader.Read() && reader.NodeType != XmlNodeType.Element);
      }

      // The loop ends at the first end tag reached at this level; each handled child element is
      // consumed by its reader, so the loop never sees that element's own end tag.
      while(reader.Read() && reader.NodeType != XmlNodeType.EndElement)
      {
        if(reader.NodeType != XmlNodeType.Element)
          continue;

        switch(reader.LocalName)
        {
          // Anchor kind and default placement per element: twoCellAnchor gets MoveAndSize,
          // oneCellAnchor Move and absoluteAnchor FreeFloating. relSizeAnchor and absSizeAnchor
          // both pass (Placement)(-1) as the kind, and ReadShapeWithAnchor tells them apart by the
          // placement given here: MoveAndSize for relSizeAnchor, Move for absSizeAnchor.
          case "twoCellAnchor":
            ReadShapeWithAnchor(reader, packagePart, worksheet, context,
                                Placement.MoveAndSize, drawing, Placement.MoveAndSize);
            break;

          case "oneCellAnchor":
            ReadShapeWithAnchor(reader, packagePart, worksheet, context,
                                Placement.Move, drawing, Placement.Move);
            break;

          case "absoluteAnchor":
            ReadShapeWithAnchor(reader, packagePart, worksheet, context,
                                Placement.FreeFloating, drawing, Placement.FreeFloating);
            break;

          case "relSizeAnchor":
            ReadShapeWithAnchor(reader, packagePart, worksheet, context,
                                (Placement) (-1), drawing, Placement.MoveAndSize);
            break;

          case "absSizeAnchor":
            ReadShapeWithAnchor(reader, packagePart, worksheet, context,
                                (Placement) (-1), drawing, Placement.Move);
            break;

          // Only Choice branches are read, and any other child such as a Fallback is skipped, so a
          // shape given in both branches is imported once. Anchors inside a Choice get the same
          // kind and placement as at the top level.
          case "AlternateContent":
            while(reader.Read() && reader.NodeType != XmlNodeType.EndElement)
            {
              if(reader.NodeType != XmlNodeType.Element)
                continue;

              switch(reader.LocalName)
              {
                case "Choice":
                  while(reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                  {
                    if(reader.NodeType != XmlNodeType.Element)
                      continue;

                    switch(reader.LocalName)
                    {
                      case "twoCellAnchor":
                        ReadShapeWithAnchor(reader, packagePart, worksheet, context,
                                            Placement.MoveAndSize, drawing, Placement.MoveAndSize);
                        break;

                      case "oneCellAnchor":
                        ReadShapeWithAnchor(reader, packagePart, worksheet, context,
                                            Placement.Move, drawing, Placement.Move);
                        break;

                      case "absoluteAnchor":
                        ReadShapeWithAnchor(reader, packagePart, worksheet, context,
                                            Placement.FreeFloating, drawing, Placement.FreeFloating);
                        break;

                      case "relSizeAnchor":
                        ReadShapeWithAnchor(reader, packagePart, worksheet, context,
                                            (Placement) (-1), drawing, Placement.MoveAndSize);
                        break;

                      case "absSizeAnchor":
                        ReadShapeWithAnchor(reader, packagePart, worksheet, context,
                                            (Placement) (-1), drawing, Placement.Move);
                        break;

                      default:
                        OpenXmlHelper.IgnoreReadingElement(reader);
                        break;
                    }
                  }

                  break;

                default:
                  OpenXmlHelper.IgnoreReadingElement(reader);
                  break;
              }
            }

            break;

          default:
            OpenXmlHelper.IgnoreReadingElement(reader);
            break;
        }
      }

      // The removal call is skipped when the context has no resolver or the drawing has no
      // worksheet.
      if(drawing._chartObjects._size == 0 && drawing.Worksheet != null)
        context.Resolver?.RemoveDrawing(context, drawing.Worksheet);

      return drawing;
    }

    /// <summary>
    /// Reads one anchor element and imports at most one shape from it. The reader must be on the
    /// anchor's start tag; for a non-empty anchor it returns on the anchor's end tag. anchor is the
    /// kind chosen by Load and never changes here, while placement is only a default that an editAs
    /// attribute may override.
    /// </summary>
    void ReadShapeWithAnchor(XmlReader reader, PackagePart packagePart, Worksheet worksheet, ImportContext context,
                             Placement anchor, WorksheetDrawing worksheetDrawing, Placement placement)
    {
      var unitConverter = context.UnitConverter;

      var start = AnchorPoint.Empty;

      var end = AnchorPoint.Empty;

      Point position = default;

      Point extent = default;

      // Captured before the attribute scan, because once the reader sits on an attribute
      // IsEmptyElement no longer describes the anchor element.
      var isEmptyTag = reader.IsEmptyElement;

      if(reader.MoveToFirstAttribute())
      {
        do
        {
          // editAs="absolute" turns the placement into FreeFloating and "oneCell" turns it into
          // Move; any other value keeps the default. The break leaves the attribute loop at the
          // first editAs.
          if(reader.LocalName == "editAs")
          {
            switch(reader.Value)
            {
              case "absolute":
                placement = Placement.FreeFloating;
                break;

              case "oneCell":
                placement = Placement.Move;
                break;
            }

            break;
          }
        } while(reader.MoveToNextAttribute());
      }

      // Both flags start set, and a clientData attribute that reads as false clears its flag; for
      // example, an fPrintsWithSheet that reads false leaves only Locked.
      var clientData = ClientData.Locked | ClientData.Print;

      // Each shape child replaces the previous one, so the last shape kept inside the anchor is
      // the one that gets imported.
      Shape shape = null;

      if(!isEmptyTag)
        while(reader.Read() && reader.NodeType != XmlNodeType.EndElement)
        {
          if(reader.NodeType != XmlNodeType.Element)
            continue;

          switch(reader.LocalName)
          {
            case "from":
              OpenXmlHelper.ReadAnchorPoint(reader, unitConverter, ref start);
              break;

            case "to":
              OpenXmlHelper.ReadAnchorPoint(reader, unitConverter, ref end);
              break;

            case "pos":
              position.ReadXml(reader, unitConverter);
              break;

            case "ext":
              extent.ReadXml(reader, unitConverter);
              break;

            case "sp":
              // A plain shape is passed through TransformShape after import, and the shape it
              // returns is the one kept.
              var tempShape = new Shape((ShapeProperties) null);
              tempShape.Import(reader, packagePart, context, worksheet);
              tempShape = WorksheetDrawing.TransformShape(tempShape);
              shape = tempShape;

              break;

            // A group gets a generated default style before import and is kept only when it ends
            // up with at least one child shape; an empty group leaves any earlier shape in place.
            case "grpSp":
              var tempGroup = new GroupShape();
              WorksheetDrawing.GenerateDefaultStyle(
                ref tempGroup.ShapeProperties._shapeStyle, true, true, true, true);
              tempGroup.Import(reader, packagePart, context, worksheet);
              if(tempGroup._childShapes._size > 0)
                shape = tempGroup;

              break;

            // A graphic frame is kept only when its import produced a graphic object.
            case "graphicFrame":
              var tempFrame = new GraphicFrame((ShapeProperties) null);
              tempFrame.Import(reader, packagePart, context, worksheet);
              if(tempFrame.GraphicObject != null)
                shape = tempFrame;

              break;

            case "cxnSp":
              var tempConnectionShape = new ConnectionShape();
              tempConnectionShape.Import(reader, packagePart, context, worksheet);
              shape = tempConnectionShape;

              break;

            case "pic":
              var tempPicture = new Picture();
              tempPicture.Import(reader, packagePart, context, worksheet);
              shape = tempPicture;

              break;

            case "clientData":
              if(reader.MoveToFirstAttribute())
              {
                do
                {
                  switch(reader.LocalName)
                  {
                    case "fLocksWithSheet":
                      if(!OpenXmlHelper.ReadAttributeAsBoolean(reader))
                        clientData &= ~ClientData.Locked;

                      break;

                    case "fPrintsWithSheet":
                      if(!OpenXmlHelper.ReadAttributeAsBoolean(reader))
                        clientData &= ~ClientData.Print;

                      break;
                  }
                } while(reader.MoveToNextAttribute());
              }

              break;

            case "contentPart":
              OpenXmlHelper.IgnoreReadingElement(reader);
              break;
            // The shape from the nested Choice branch replaces any earlier one, and it can reset
            // shape to null when the Choice holds no usable shape.
            case "AlternateContent":
              shape = ReadAlternateContent(reader, packagePart, context, worksheet);
              break;
            default:
              OpenXmlHelper.IgnoreReadingElement(reader);
              break;
          }
        }

      if(shape is not null)
      {
        shape._clientData = clientData;
        shape._anchor = anchor;
        shape._placement = placement;

        // Placement.Move and FreeFloating match only oneCellAnchor and absoluteAnchor, because the
        // kind passed in is never changed; the (-1) cases cover the two size anchors.
        switch(anchor)
        {
          // For oneCellAnchor, and for absSizeAnchor whose placement is still Move, the start is
          // the from cell and the end point is built from the ext size rather than from a to cell.
          case Placement.Move:
          case (Placement) (-1) when placement == Placement.Move:
            shape._startAnchorPoint = start;
            shape._endAnchorPoint = new AnchorPoint(0, extent.y, 0, extent.x);

            break;

          // For absoluteAnchor both points come from pos and ext rather than from cells, and the
          // same values are also written into the shape's 2-D transform offset and extents.
          case Placement.FreeFloating:
          {
            shape._startAnchorPoint = new AnchorPoint(0, position.y, 0, position.x);
            shape._endAnchorPoint = new AnchorPoint(0, extent.y, 0, extent.x);

            ref var t2D = ref shape.ShapeProperties._transform2D;
            t2D._offset.y = position.y;
            t2D._offset.x = position.x;
            t2D._extents.y = extent.y;
            t2D._extents.x = extent.x;
          }

            break;

          // A size anchor whose placement became FreeFloating, for example absSizeAnchor with
          // editAs="absolute", gets no anchor points at all.
          case (Placement) (-1) when placement != Placement.MoveAndSize:
            break;

          // Cell-pair anchors (twoCellAnchor whatever its editAs, and relSizeAnchor left at
          // MoveAndSize) are normalized so that start is the top-left corner. Rows and their
          // offsets swap when start's row is larger, and only the offsets swap on a tie. For
          // example, from row 5 offset 10 to row 2 offset 3 becomes start row 2 offset 3, end row
          // 5 offset 10.
          default:
            if(start.Row > end.Row)
            {
              var tempRow = start.Row;
              start.Row = end.Row;
              end.Row = tempRow;

              var tempRowOffset = start.RowOffset;
              start.RowOffset = end.RowOffset;
              end.RowOffset = tempRowOffset;
            }
            else if(start.Row == end.Row && start.RowOffset > end.RowOffset)
            {
              var tempRowOffset = start.RowOffset;
              start.RowOffset = end.RowOffset;
              end.RowOffset = tempRowOffset;
            }

            // Columns are normalized the same way and independently of rows, so a shape given from
            // bottom-right to top-left still ends with start at the top-left.
            if(start.Column > end.Column)
            {
              var tempColumn = start.Column;
              start.Column = end.Column;
              end.Column = tempColumn;

              var tempColumnOffset = start.ColumnOffset;
              start.ColumnOffset = end.ColumnOffset;
              end.ColumnOffset = tempColumnOffset;
            }
            else if(start.Column == end.Column && start.ColumnOffset > end.ColumnOffset)
            {
              var tempColumnOffset = start.ColumnOffset;
              start.ColumnOffset = end.ColumnOffset;
              end.ColumnOffset = tempColumnOffset;
            }

            shape._startAnchorPoint = start;
            shape._endAnchorPoint = end;

            break;
        }

        // Charts are always imported; other shapes are imported only when the workbook set
        // supports shapes, and otherwise the parsed shape is dropped.
        if(shape.Type == ShapeType.Chart || context.Workbook.WorkbookSet.IsSupported(SupportedFeatures.Shape))
          worksheetDrawing.Import(shape);
      }
    }

    /// <summary>
    /// Reads from an AlternateContent start tag and returns the last graphicFrame that has a
    /// graphic object, pic or sp found in its Choice branches, skipping everything else. It returns
    /// at the first end tag the outer loop meets, normally the AlternateContent end, and returns
    /// null if the input runs out first.
    /// </summary>
    internal static Shape ReadAlternateContent(XmlReader reader, PackagePart packagePart, ImportContext context, Worksheet worksheet)
    {
      Shape shape = null;

      while(reader.Read())
      {
        switch(reader.NodeType)
        {
          case XmlNodeType.Element:
            switch(reader.LocalName)
            {
              case "Choice":
                // This loop stops on the Choice end tag, and the outer loop then moves on to the
                // next sibling, such as a skipped Fallback, or to the closing tag.
                while(reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                {
                  if(reader.NodeType != XmlNodeType.Element)
                    continue;

                  switch(reader.LocalName)
                  {
                    case "graphicFrame":
                      var tempFrame = new GraphicFrame((ShapeProperties) null);
                      tempFrame.Import(reader, packagePart, context, worksheet);
                      if(tempFrame.GraphicObject != null)
                        shape = tempFrame;
                      break;

                    case "pic":
                      var tempPicture = new Picture();
                      tempPicture.Import(reader, packagePart, context, worksheet);
                      shape = tempPicture;
                      break;

                    case "sp":
                      var tempShape = new Shape((ShapeProperties) null);
                      tempShape.Import(reader, packagePart, context, worksheet);
                      tempShape = WorksheetDrawing.TransformShape(tempShape);
                      shape = tempShape;
                      break;
                    default:
                      OpenXmlHelper.IgnoreReadingElement(reader);
                      break;
                  }
                }

                break;

              default:
                OpenXmlHelper.IgnoreReadingElement(reader);
                break;
            }

            break;

          case XmlNodeType.EndElement:
            return shape;
        }
      }

      return null;
    }
  }
}
