/*
 * Builds drawing and chart objects for the workbook model in two ways: from ready-made property
 * bags, or by streaming a Json.NET reader. CreatePictureShape and CreateChartShape fill a fully
 * wired RangeSegment from name/value tuples. After the loop they fold the optional x, y, width and
 * height into two Dimensions objects. Every Read* method shown expects the reader on the property
 * name that introduces its object and records that depth. It then dispatches on the property names
 * it meets and hands nested objects to the matching Read* method. It stops on the EndObject that
 * closes its own object, so the caller's next Read continues after that object.
 */
using GrapeCity.Documents.Excel.AutoIo.Chart;
using ChartElement = GrapeCity.Documents.Excel.Drawing.OOModels.ChartElement; // two imported namespaces hold this name: the one this file means
using ChartSeriesOptions2 = GrapeCity.Documents.Excel.Drawing.OOModels.ChartSeriesOptions2; // two imported namespaces hold this name: the one this file means
using GrapeCity.Documents.Excel.Drawing.OOModels;
using System;

namespace GrapeCity.Documents.Excel
{
  internal partial class ChartJsonReader
  {
    /// <summary>
    /// Creates every nested object that later lines write to before the loop starts, so the loop
    /// and the size step can assign without null checks. Property names not listed in the switch
    /// are ignored, and a repeated name overwrites the earlier value.
    /// </summary>
    public static RangeSegment CreatePictureShape(PropertyBag2 properties)
    {
      RangeSegment segment = new RangeSegment();
      segment.Geometry = new Dimensions();
      segment.Connector = new Dimensions();
      segment.Chart = new ShapeChart();
      segment.Chart.Effect = new ShapeEffect();
      segment.Chart.Effect.EffectBase = new ImageOptions();
      segment.Chart.Effect.EffectBase.Dpi = 0;
      segment.Chart.LayoutInfo = new ChartOptions3();
      segment.Chart.LayoutInfo.Title = new LineEndSettings();
      segment.Chart.LayoutInfo.PlotOptions = new PlotOptions();
      // Every picture built here gets AutoShapeType2.Rectangle2 as its plot range; no property in
      // the bag changes it.
      segment.Chart.LayoutInfo.PlotOptions.Range = AutoShapeType2.Rectangle2;
      segment.Chart.Effects = new ChartDataPoint();
      segment.Chart.Effects.Details = new ChartFormatting();
      segment.Chart.Effects.Details.Image = new GrapeCity.Documents.Excel.Drawing.OOModels.ImageData();
      // The loop only collects position and size, and they are combined after it. Because of that,
      // the order of the entries in the bag does not change the result.
      double? x = new double?();
      double? y = new double?();
      double? width = new double?();
      double? height = new double?();
      foreach (Tuple<string, object> property in properties.Properties)
      {
        switch (property.Item1)
        {
          case "name":
            // The caption is kept only if the value is a string; any other value sets it to null.
            segment.Chart.Effect.EffectBase.Caption = property.Item2 as string;
            continue;
          case "x":
            // The as double? test gives null unless the value is a boxed double. A boxed int, a
            // long or a numeric string therefore leaves x without a value, and also clears an x
            // set by an earlier entry.
            x = property.Item2 as double?;
            continue;
          case "y":
            y = property.Item2 as double?;
            continue;
          case "width":
            width = property.Item2 as double?;
            continue;
          case "height":
            height = property.Item2 as double?;
            continue;
          case "src":
            // Empty or non-string values are skipped. The payload is taken as everything after the
            // last comma, so a header that itself contains commas does not shift it.
            string source = property.Item2 as string;
            if (!string.IsNullOrEmpty(source))
            {
              int commaIndex = source.LastIndexOf(",", StringComparison.Ordinal);
              // The image is filled only if the string has both a comma and the text base64
              // somewhere in it; otherwise it keeps no bytes and no format.
              // Convert.FromBase64String throws FormatException if the text after the comma is not
              // valid base64, and that exception leaves this method.
              if (commaIndex != -1 && source.Contains("base64"))
              {
                segment.Chart.Effects.Details.Image.Bytes = Convert.FromBase64String(source.Substring(commaIndex + 1));
                // The format is worked out from the whole source string, header included, not from
                // the decoded bytes.
                segment.Chart.Effects.Details.Image.Format = StyleWriter.ParseImageFormat(source);
                continue;
              }
              continue;
            }
            continue;
          default:
            continue;
        }
      }
      // Geometry takes x and y exactly as given. Connector takes the far edge, x plus width and y
      // plus height. Example: x=10, width=50 gives Geometry.Width 10 and Connector.Width 60. Width
      // 50 with no x gives Connector.Width 50, and x=10 with no width leaves Connector.Width as
      // constructed.
      if (x.HasValue)
        segment.Geometry.Width = x.Value;
      if (y.HasValue)
        segment.Geometry.Height = y.Value;
      if (width.HasValue)
      {
        if (x.HasValue)
          segment.Connector.Width = x.Value + width.Value;
        else
          segment.Connector.Width = width.Value;
      }
      // Same rule vertically: y=5 and height=20 give Geometry.Height 5 and Connector.Height 25.
      if (height.HasValue)
      {
        if (y.HasValue)
          segment.Connector.Height = y.Value + height.Value;
        else
          segment.Connector.Height = height.Value;
      }
      return segment;
    }

    /// <summary>
    /// Builds a chart anchor the same way CreatePictureShape builds a picture. Here the chart
    /// content hangs under the AnchoredShape view of Geometry. segment.Geometry receives a
    /// Dimensions while the cast form receives a ShapeGeometry, so they are two different members.
    /// Only the cast reaches the ShapeGeometry one.
    /// </summary>
    public static RangeSegment CreateChartShape(PropertyBag2 properties)
    {
      RangeSegment segment = new RangeSegment();
      segment.Geometry = new Dimensions();
      segment.Connector = new Dimensions();
      ((AnchoredShape) segment).Geometry = new ShapeGeometry();
      ((AnchoredShape) segment).Geometry.Transform = new ShapeTransform();
      ((AnchoredShape) segment).Geometry.Transform.Transform = new ImageOptions();
      ((AnchoredShape) segment).Geometry.Transform.Transform.Dpi = 0;
      ((AnchoredShape) segment).Geometry.Content = new ChartSeriesSet();
      ((AnchoredShape) segment).Geometry.Content.Series = new ChartSeriesBinding();
      ((AnchoredShape) segment).Geometry.Content.Series.Binding = new ChartDataBinding();
      double? x = new double?();
      double? y = new double?();
      double? width = new double?();
      double? height = new double?();
      foreach (Tuple<string, object> property in properties.Properties)
      {
        switch (property.Item1)
        {
          // The name becomes the Caption on the same ImageOptions type that ReadNonVisualProps
          // fills from a name property.
          case "name":
            ((AnchoredShape) segment).Geometry.Transform.Transform.Caption = property.Item2 as string;
            continue;
          case "x":
            x = property.Item2 as double?;
            continue;
          case "y":
            y = property.Item2 as double?;
            continue;
          case "width":
            width = property.Item2 as double?;
            continue;
          case "height":
            height = property.Item2 as double?;
            continue;
          // The value is stored only if it already is a ChartPartModel; anything else sets the
          // binding's Value to null.
          case "chartSpace":
            ((AnchoredShape) segment).Geometry.Content.Series.Binding.Value = property.Item2 as ChartPartModel;
            continue;
          case "useAnimation":
            // useAnimation and hoverStyle share one ChartNode. Whichever arrives first creates it,
            // and the other reuses it, so both end up on the same Source in either order. A
            // useAnimation value that is not a boxed bool sets Visible to null.
            if (((AnchoredShape) segment).Geometry.Content.Series.Binding.Source == null)
              ((AnchoredShape) segment).Geometry.Content.Series.Binding.Source = new ChartNode();
            ((AnchoredShape) segment).Geometry.Content.Series.Binding.Source.Visible = property.Item2 as bool?;
            continue;
          case "hoverStyle":
            // The hoverStyle value must be the AutoIo.Chart ChartElement, not the OOModels type
            // that the ChartElement alias names in this file; any other object gives null.
            if (((AnchoredShape) segment).Geometry.Content.Series.Binding.Source == null)
              ((AnchoredShape) segment).Geometry.Content.Series.Binding.Source = new ChartNode();
            ((AnchoredShape) segment).Geometry.Content.Series.Binding.Source.Series = property.Item2 as GrapeCity.Documents.Excel.AutoIo.Chart.ChartElement;
            continue;
          default:
            continue;
        }
      }
      // Same folding as in CreatePictureShape: x=30 and width=100 give Geometry.Width 30 and
      // Connector.Width 130.
      if (x.HasValue)
        segment.Geometry.Width = x.Value;
      if (y.HasValue)
        segment.Geometry.Height = y.Value;
      if (width.HasValue)
      {
        if (x.HasValue)
          segment.Connector.Width = x.Value + width.Value;
        else
          segment.Connector.Width = width.Value;
      }
      if (height.HasValue)
      {
        if (y.HasValue)
          segment.Connector.Height = y.Value + height.Value;
        else
          segment.Connector.Height = height.Value;
      }
      return segment;
    }

    /// <summary>
    /// Reads one anchored drawing object and passes each recognized part to its own reader. from
    /// and grpSp both write a member named Group, and ext and cxnSp both write one named Connector.
    /// The AnchoredShape cast picks that type's declaration, so each pair lands in separate members
    /// only where SizedSegment declares its own member of the same name.
    /// </summary>
    public static SizedSegment ReadShape(Newtonsoft.Json.JsonTextReader reader)
    {
      SizedSegment shape = new SizedSegment();
      // Json.NET gives a property name and the EndObject of the object it introduces the same
      // depth. Example: in {"a":{"sp":{}}}, "a" is at depth 1, its EndObject is at 1, and the
      // inner EndObject is at 2. Starting on "a", the inner EndObject is passed over and the outer
      // one ends the loop.
      int depth = reader.Depth;
      while (reader.Read())
      {
        // The loop also ends when the reader runs out of tokens, and then returns whatever was
        // filled so far without an error.
        if (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || reader.Depth > depth)
        {
          if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
          {
            switch (reader.Value as string)
            {
              case "from":
                shape.Group = ChartJsonReader.ReadLayoutOffset(reader);
                continue;
              case "ext":
                shape.Connector = ChartJsonReader.ReadExtentSize(reader);
                continue;
              case "sp":
                ((AnchoredShape) shape).Definition = ChartJsonReader.ReadShape2(reader);
                continue;
              case "grpSp":
                ((AnchoredShape) shape).Group = ChartJsonReader.ReadGroupShape(reader);
                continue;
              case "graphicFrame":
                shape.Geometry = ChartJsonReader.ReadGraphicFrame2(reader);
                continue;
              case "cxnSp":
                ((AnchoredShape) shape).Connector = ChartJsonReader.ReadConnectorShape(reader);
                continue;
              case "pic":
                shape.Chart = ChartJsonReader.ReadPictureShape(reader);
                continue;
              case "AlternateContent":
                shape.Grouping = ChartJsonReader.ReadAlternateContent(reader);
                continue;
              case "clientData":
                shape.Visibility = ChartJsonReader.ReadWorksheetLocks(reader);
                continue;
              default:
                continue;
            }
          }
        }
        else
          break;
      }
      return shape;
    }

    /// <summary>
    /// Reads connector lock flags into ShapeFlagsA. Each listed key sets one boolean, a key that is
    /// absent leaves its flag at the type's default, and extLst goes to Color through
    /// ReadExtensionList.
    /// </summary>
    public static ShapeFlagsA ReadCxnSpLocks(Newtonsoft.Json.JsonTextReader reader)
    {
      ShapeFlagsA locks = new ShapeFlagsA();
      int depth = reader.Depth;
      while (reader.Read())
      {
        if (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || reader.Depth > depth)
        {
          if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
          {
            switch (reader.Value as string)
            {
              case "extLst":
                locks.Color = ReadExtensionList(reader);
                continue;
              case "noGrp":
                // Read() moves onto the value token before it is converted. Convert.ToBoolean
                // turns a JSON boolean into itself, a null value into false and a nonzero number
                // into true. It parses the strings true and false in any case and throws
                // FormatException on other strings.
                reader.Read();
                locks.Locked = Convert.ToBoolean(reader.Value);
                continue;
              case "noSelect":
                reader.Read();
                locks.Hidden = Convert.ToBoolean(reader.Value);
                continue;
              case "noRot":
                reader.Read();
                locks.Printable = Convert.ToBoolean(reader.Value);
                continue;
              case "noChangeAspect":
                reader.Read();
                locks.AutoSize = Convert.ToBoolean(reader.Value);
                continue;
              case "noMove":
                reader.Read();
                locks.Wrap = Convert.ToBoolean(reader.Value);
                continue;
              case "noResize":
                reader.Read();
                locks.Anchored = Convert.ToBoolean(reader.Value);
                continue;
              case "noEditPoints":
                reader.Read();
                locks.Rotated = Convert.ToBoolean(reader.Value);
                continue;
              case "noAdjustHandles":
                reader.Read();
                locks.Flipped = Convert.ToBoolean(reader.Value);
                continue;
              case "noChangeArrowheads":
                reader.Read();
                locks.Aligned = Convert.ToBoolean(reader.Value);
                continue;
              case "noChangeShapeType":
                reader.Read();
                locks.Scaled = Convert.ToBoolean(reader.Value);
                continue;
              default:
                continue;
            }
          }
        }
        else
          break;
      }
      return locks;
    }

    /// <summary>
    /// Uses the same keys and the same key-to-field pairing as ReadCxnSpLocks, plus noTextEdit, and
    /// writes to ShapeFlagsB. A change to a shared key in one method is not picked up by the other.
    /// </summary>
    public static ShapeFlagsB ReadSpLocks(Newtonsoft.Json.JsonTextReader reader)
    {
      ShapeFlagsB locks = new ShapeFlagsB();
      int depth = reader.Depth;
      while (reader.Read())
      {
        if (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || reader.Depth > depth)
        {
          if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
          {
            switch (reader.Value as string)
            {
              case "extLst":
                locks.Color = ReadExtensionList(reader);
                continue;
              case "noGrp":
                reader.Read();
                locks.Locked = Convert.ToBoolean(reader.Value);
                continue;
              case "noSelect":
                reader.Read();
                locks.Hidden = Convert.ToBoolean(reader.Value);
                continue;
              case "noRot":
                reader.Read();
                locks.Printable = Convert.ToBoolean(reader.Value);
                continue;
              case "noChangeAspect":
                reader.Read();
                locks.AutoSize = Convert.ToBoolean(reader.Value);
                continue;
              case "noMove":
                reader.Read();
                locks.Wrap = Convert.ToBoolean(reader.Value);
                continue;
              case "noResize":
                reader.Read();
                locks.Anchored = Convert.ToBoolean(reader.Value);
                continue;
              case "noEditPoints":
                reader.Read();
                locks.Rotated = Convert.ToBoolean(reader.Value);
                continue;
              case "noAdjustHandles":
                reader.Read();
                locks.Flipped = Convert.ToBoolean(reader.Value);
                continue;
              case "noChangeArrowheads":
                reader.Read();
                locks.Aligned = Convert.ToBoolean(reader.Value);
                continue;
              case "noChangeShapeType":
                reader.Read();
                locks.Scaled = Convert.ToBoolean(reader.Value);
                continue;
              // noTextEdit is the one key this method reads that ReadCxnSpLocks does not; it sets
              // Bordered.
              case "noTextEdit":
                reader.Read();
                locks.Bordered = Convert.ToBoolean(reader.Value);
                continue;
              default:
                continue;
            }
          }
        }
        else
          break;
      }
      return locks;
    }

    /// <summary>
    /// Reads picture lock flags. The shared keys map, in the same order, to differently named
    /// fields of ShapeFlagsC, and noCrop adds Embedded.
    /// </summary>
    public static ShapeFlagsC ReadPicLocks(Newtonsoft.Json.JsonTextReader reader)
    {
      ShapeFlagsC locks = new ShapeFlagsC();
      int depth = reader.Depth;
      while (reader.Read())
      {
        if (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || reader.Depth > depth)
        {
          if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
          {
            switch (reader.Value as string)
            {
              case "extLst":
                locks.Color = ReadExtensionList(reader);
                continue;
              case "noGrp":
                reader.Read();
                locks.Enabled = Convert.ToBoolean(reader.Value);
                continue;
              case "noSelect":
                reader.Read();
                locks.Visible = Convert.ToBoolean(reader.Value);
                continue;
              case "noRot":
                reader.Read();
                locks.Editable = Convert.ToBoolean(reader.Value);
                continue;
              case "noChangeAspect":
                reader.Read();
                locks.Focusable = Convert.ToBoolean(reader.Value);
                continue;
              case "noMove":
                reader.Read();
                locks.Selectable = Convert.ToBoolean(reader.Value);
                continue;
              case "noResize":
                reader.Read();
                locks.Draggable = Convert.ToBoolean(reader.Value);
                continue;
              case "noEditPoints":
                reader.Read();
                locks.Resizable = Convert.ToBoolean(reader.Value);
                continue;
              case "noAdjustHandles":
                reader.Read();
                locks.Snappable = Convert.ToBoolean(reader.Value);
                continue;
              case "noChangeArrowheads":
                reader.Read();
                locks.Groupable = Convert.ToBoolean(reader.Value);
                continue;
              case "noChangeShapeType":
                reader.Read();
                locks.Linked = Convert.ToBoolean(reader.Value);
                continue;
              case "noCrop":
                reader.Read();
                locks.Embedded = Convert.ToBoolean(reader.Value);
                continue;
              default:
                continue;
            }
          }
        }
        else
          break;
      }
      return locks;
    }

    /// <summary>
    /// Reads group lock flags. noUngrp exists only here, and there are no cases for point editing,
    /// adjust handles, arrowheads or shape type, so such keys in the input are ignored like any
    /// unknown name.
    /// </summary>
    public static ShapeFlagsD ReadGrpSpLocks(Newtonsoft.Json.JsonTextReader reader)
    {
      ShapeFlagsD locks = new ShapeFlagsD();
      int depth = reader.Depth;
      while (reader.Read())
      {
        if (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || reader.Depth > depth)
        {
          if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
          {
            switch (reader.Value as string)
            {
              case "extLst":
                locks.Color = ReadExtensionList(reader);
                continue;
              case "noGrp":
                reader.Read();
                locks.Bold = Convert.ToBoolean(reader.Value);
                continue;
              case "noUngrp":
                reader.Read();
                locks.Italic = Convert.ToBoolean(reader.Value);
                continue;
              case "noSelect":
                reader.Read();
                locks.Underline = Convert.ToBoolean(reader.Value);
                continue;
              case "noRot":
                reader.Read();
                locks.Strikethrough = Convert.ToBoolean(reader.Value);
                continue;
              case "noChangeAspect":
                reader.Read();
                locks.AllCaps = Convert.ToBoolean(reader.Value);
                continue;
              case "noMove":
                reader.Read();
                locks.Shadowed = Convert.ToBoolean(reader.Value);
                continue;
              case "noResize":
                reader.Read();
                locks.Outlined = Convert.ToBoolean(reader.Value);
                continue;
              default:
                continue;
            }
          }
        }
        else
          break;
      }
      return locks;
    }

    /// <summary>
    /// Reads graphic-frame lock flags. noDrilldown exists only here, and noRot has no case, so a
    /// rotation lock in the input is ignored like any unknown name.
    /// </summary>
    public static ShapeFlagsE ReadGraphicFrameLocks(Newtonsoft.Json.JsonTextReader reader)
    {
      ShapeFlagsE locks = new ShapeFlagsE();
      int depth = reader.Depth;
      while (reader.Read())
      {
        if (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || reader.Depth > depth)
        {
          if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
          {
            switch (reader.Value as string)
            {
              case "extLst":
                locks.Color = ReadExtensionList(reader);
                continue;
              case "noGrp":
                reader.Read();
                locks.Subscript = Convert.ToBoolean(reader.Value);
                continue;
              case "noDrilldown":
                reader.Read();
                locks.Superscript = Convert.ToBoolean(reader.Value);
                continue;
              case "noSelect":
                reader.Read();
                locks.Kerning = Convert.ToBoolean(reader.Value);
                continue;
              case "noChangeAspect":
                reader.Read();
                locks.Spacing = Convert.ToBoolean(reader.Value);
                continue;
              case "noMove":
                reader.Read();
                locks.Ligatures = Convert.ToBoolean(reader.Value);
                continue;
              case "noResize":
                reader.Read();
                locks.Numbered = Convert.ToBoolean(reader.Value);
                continue;
              default:
                continue;
            }
          }
        }
        else
          break;
      }
      return locks;
    }

    /// <summary>
    /// Reads the common non-visual properties into an ImageOptions. id becomes Dpi and name becomes
    /// Caption, the same Caption that CreatePictureShape and CreateChartShape set from their name
    /// entry.
    /// </summary>
    public static ImageOptions ReadNonVisualProps(Newtonsoft.Json.JsonTextReader reader)
    {
      ImageOptions props = new ImageOptions();
      int depth = reader.Depth;
      while (reader.Read())
      {
        if (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || reader.Depth > depth)
        {
          if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
          {
            switch (reader.Value as string)
            {
              case "hlinkClick":
                ChartJsonReader.ReadHyperlink(reader);
                continue;
              case "hlinkHover":
                // hlinkHover is the hyperlink that gets stored, in Border.
                props.Border = ChartJsonReader.ReadHyperlink(reader);
                continue;
              case "extLst":
                props.Color = ReadExtensionList(reader);
                continue;
              case "id":
                reader.Read();
                // Convert.ToInt32 rounds a fractional JSON number to the nearest integer, with
                // ties to even, turns a null value into 0, and throws OverflowException for a
                // number outside the int range.
                props.Dpi = Convert.ToInt32(reader.Value);
                continue;
              case "name":
                // ReadAsString moves to the value itself, so no separate Read() is needed here. A
                // JSON null gives a null Caption.
                props.Caption = reader.ReadAsString();
                continue;
              case "title":
                props.SourceUrl = reader.ReadAsString();
                continue;
              case "descr":
                props.LinkTarget = reader.ReadAsString();
                continue;
              case "hidden":
                reader.Read();
                // hidden is stored in IsLinked, using the same Convert.ToBoolean rules as the lock
                // readers.
                props.IsLinked = Convert.ToBoolean(reader.Value);
                continue;
              default:
                continue;
            }
          }
        }
        else
          break;
      }
      return props;
    }

    /// <summary>
    /// Reads a shape's non-visual shape properties. spLocks is delegated to ReadSpLocks and txBox
    /// sets IsDecorative.
    /// </summary>
    public static ShapeAltText ReadNonVisualShapeProps(Newtonsoft.Json.JsonTextReader reader)
    {
      ShapeAltText props = new ShapeAltText();
      int depth = reader.Depth;
      while (reader.Read())
      {
        if (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || reader.Depth > depth)
        {
          if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
          {
            switch (reader.Value as string)
            {
              case "spLocks":
                props.Flags = ChartJsonReader.ReadSpLocks(reader);
                continue;
              case "extLst":
                props.Color = ReadExtensionList(reader);
                continue;
              case "txBox":
                reader.Read();
                props.IsDecorative = Convert.ToBoolean(reader.Value);
                continue;
              default:
                continue;
            }
          }
        }
        else
          break;
      }
      return props;
    }

    /// <summary>
    /// Reads connector properties. stCxn and endCxn go through the same ReadConnectionReference and
    /// differ only in their target field: Primary for the start connection, Secondary for the end.
    /// </summary>
    public static GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions2 ReadConnectorProps(Newtonsoft.Json.JsonTextReader reader)
    {
      GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions2 props = new GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions2();
      int depth = reader.Depth;
      while (reader.Read())
      {
        if (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || reader.Depth > depth)
        {
          if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
          {
            switch (reader.Value as string)
            {
              case "cxnSpLocks":
                props.Flags = ChartJsonReader.ReadCxnSpLocks(reader);
                continue;
              case "stCxn":
                props.Primary = ChartJsonReader.ReadConnectionReference(reader);
                continue;
              case "endCxn":
                props.Secondary = ChartJsonReader.ReadConnectionReference(reader);
                continue;
              case "extLst":
                props.Color = ReadExtensionList(reader);
                continue;
              default:
                continue;
            }
          }
        }
        else
          break;
      }
      return props;
    }

    /// <summary>
    /// Reads picture properties. picLocks is delegated to ReadPicLocks, and preferRelativeResize
    /// sets IsVisible.
    /// </summary>
    public static ChartAxisOptions ReadPictureProps(Newtonsoft.Json.JsonTextReader reader)
    {
      ChartAxisOptions props = new ChartAxisOptions();
      int depth = reader.Depth;
      while (reader.Read())
      {
        if (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || reader.Depth > depth)
        {
          if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
          {
            switch (reader.Value as string)
            {
              case "picLocks":
                props.Flags = ChartJsonReader.ReadPicLocks(reader);
                continue;
              case "extLst":
                props.Color = ChartJsonReader.ReadExtensionList(reader);
                continue;
              case "preferRelativeResize":
                reader.Read();
                props.IsVisible = Convert.ToBoolean(reader.Value);
                continue;
              default:
                continue;
            }
          }
        }
        else
          break;
      }
      return props;
    }

    /// <summary>
    /// Reads group properties. Only grpSpLocks, through ReadGrpSpLocks, and extLst are recognized.
    /// </summary>
    public static ChartLegendOptions ReadGroupProps(Newtonsoft.Json.JsonTextReader reader)
    {
      ChartLegendOptions props = new ChartLegendOptions();
      int depth = reader.Depth;
      while (reader.Read())
      {
        if (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || reader.Depth > depth)
        {
          if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
          {
            switch (reader.Value as string)
            {
              case "grpSpLocks":
                props.Flags = ChartJsonReader.ReadGrpSpLocks(reader);
                continue;
              case "extLst":
                props.Color = ChartJsonReader.ReadExtensionList(reader);
                continue;
              default:
                continue;
            }
          }
        }
        else
          break;
      }
      return props;
    }

    /// <summary>
    /// Reads graphic-frame properties. Only graphicFrameLocks, through ReadGraphicFrameLocks, and
    /// extLst are recognized.
    /// </summary>
    public static ChartTitleOptions ReadGraphicFrameProps(Newtonsoft.Json.JsonTextReader reader)
    {
      ChartTitleOptions props = new ChartTitleOptions();
      int depth = reader.Depth;
      while (reader.Read())
      {
        if (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || reader.Depth > depth)
        {
          if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
          {
            switch (reader.Value as string)
            {
              case "graphicFrameLocks":
                props.Flags = ChartJsonReader.ReadGraphicFrameLocks(reader);
                continue;
              case "extLst":
                props.Color = ChartJsonReader.ReadExtensionList(reader);
                continue;
              default:
                continue;
            }
          }
        }
        else
          break;
      }
      return props;
    }

    /// <summary>
    /// Streaming counterpart of the chart branch of CreateChartShape. chartSpace, useAnimation and
    /// hoverStyle fill the same ChartDataBinding members, and id becomes Label.
    /// </summary>
    public static ChartDataBinding ReadChartGraphic(Newtonsoft.Json.JsonTextReader reader)
    {
      ChartDataBinding binding = new ChartDataBinding();
      int depth = reader.Depth;
      while (reader.Read())
      {
        if (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || reader.Depth > depth)
        {
          if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
          {
            switch (reader.Value as string)
            {
              case "chartSpace":
                binding.Value = ChartJsonReader.ReadChartSpace(reader);
                continue;
              case "id":
                binding.Label = reader.ReadAsString();
                continue;
              case "useAnimation":
                // As in CreateChartShape, the first of useAnimation or hoverStyle creates the
                // shared ChartNode and the second reuses it.
                if (binding.Source == null)
                  binding.Source = new ChartNode();
                // ReadAsBoolean returns null for a JSON null, so Visible can end up null rather
                // than false.
                binding.Source.Visible = reader.ReadAsBoolean();
                continue;
              case "hoverStyle":
                if (binding.Source == null)
                  binding.Source = new ChartNode();
                binding.Source.Series = ChartJsonReader.ReadHoverStyle(reader);
                continue;
              default:
                continue;
            }
          }
        }
        else
          break;
      }
      return binding;
    }

    /// <summary>
    /// Reads a graphicData object, which may carry a chart, a slicer or both, with uri kept as
    /// Name. Any part that is missing is left as the constructor set it.
    /// </summary>
    public static ChartSeriesBinding ReadGraphicData(Newtonsoft.Json.JsonTextReader reader)
    {
      ChartSeriesBinding data = new ChartSeriesBinding();
      int depth = reader.Depth;
      while (reader.Read())
      {
        if (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || reader.Depth > depth)
        {
          if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
          {
            switch (reader.Value as string)
            {
              case "chart":
                data.Binding = ChartJsonReader.ReadChartGraphic(reader);
                continue;
              case "uri":
                data.Name = reader.ReadAsString();
                continue;
              case "slicer":
                data.Reference = ChartJsonReader.ReadSlicer(reader);
                continue;
              default:
                continue;
            }
          }
        }
        else
          break;
      }
      return data;
    }

    /// <summary>
    /// The break test comes first in this loop, but it ends on the same EndObject as the other
    /// readers. Only Name is read, with a capital N and compared case-sensitively, into Formula.
    /// Every other property is passed through the loop.
    /// </summary>
    public static ChartFormulaRef ReadSlicer(Newtonsoft.Json.JsonTextReader reader)
    {
      ChartFormulaRef slicer = new ChartFormulaRef();
      int depth = reader.Depth;
      while (reader.Read())
      {
        if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
          break;
        if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value as string == "Name")
          slicer.Formula = reader.ReadAsString();
      }
      return slicer;
    }

    /// <summary>
    /// Reads a container whose only recognized property is graphicData, passed to ReadGraphicData;
    /// other properties pass through the loop without effect.
    /// </summary>
    public static ChartSeriesSet ReadGraphicDataContainer(Newtonsoft.Json.JsonTextReader reader)
    {
      ChartSeriesSet container = new ChartSeriesSet();
      int depth = reader.Depth;
      while (reader.Read())
      {
        if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
          break;
        if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value as string == "graphicData")
          container.Series = ChartJsonReader.ReadGraphicData(reader);
      }
      return container;
    }

    /// <summary>
    /// Always returns CameraPreset.legacyObliqueTopLeft, whatever the object holds. The loop only
    /// moves the reader to the object's EndObject so the caller resumes after it.
    /// </summary>
    public static CameraPreset ReadCameraDefault(Newtonsoft.Json.JsonTextReader reader)
    {
      CameraPreset preset = CameraPreset.legacyObliqueTopLeft;
      int depth = reader.Depth;
      while (reader.Read())
      {
        if (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || reader.Depth > depth)
        {
          if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
          {
            object obj = reader.Value;
          }
        }
        else
          break;
      }
      return preset;
    }

    /// <summary>
    /// Reads camera settings. rot goes through ReadLatLon, and zoom goes through ReadIntegerValue
    /// with true as its second argument.
    /// </summary>
    public static ChartDisplayOptions ReadCamera(Newtonsoft.Json.JsonTextReader reader)
    {
      ChartDisplayOptions camera = new ChartDisplayOptions();
      int depth = reader.Depth;
      while (reader.Read())
      {
        if (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || reader.Depth > depth)
        {
          if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
          {
            switch (reader.Value as string)
            {
              case "rot":
                camera.LabelFormat = ChartJsonReader.ReadLatLon(reader);
                continue;
              case "prst":
                reader.Read();
                // The integer is cast straight to CameraPreset. C# lets an enum hold a number that
                // has no named member, so an unknown preset is kept as that number instead of
                // being rejected.
                camera.ErrorBars = (CameraPreset) Convert.ToInt32(reader.Value);
                continue;
              case "fov":
                reader.Read();
                camera.Count = Convert.ToInt32(reader.Value);
                continue;
              case "fovSpecified":
                reader.Read();
                // IsCountAssigned comes only from its own key, not from whether fov appeared.
                // Input with fov but without fovSpecified leaves the flag at its default.
                camera.IsCountAssigned = Convert.ToBoolean(reader.Value);
                continue;
              case "zoom":
                camera.Limits = ChartJsonReader.ReadIntegerValue(reader, true);
                continue;
              default:
                continue;
            }
          }
        }
        else
          break;
      }
      return camera;
    }

    /// <summary>
    /// Always returns LightRigDirection.tl regardless of content; the loop only moves the reader to
    /// the object's EndObject.
    /// </summary>
    public static LightRigDirection ReadLightRigDefault(Newtonsoft.Json.JsonTextReader reader)
    {
      LightRigDirection direction = LightRigDirection.tl;
      int depth = reader.Depth;
      while (reader.Read())
      {
        if (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || reader.Depth > depth)
        {
          if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
          {
            object obj = reader.Value;
          }
        }
        else
          break;
      }
      return direction;
    }

    /// <summary>
    /// Always returns LightingPreset.legacyFlat1 regardless of content; the loop only moves the
    /// reader to the object's EndObject.
    /// </summary>
    public static LightingPreset ReadFlatDefault(Newtonsoft.Json.JsonTextReader reader)
    {
      LightingPreset preset = LightingPreset.legacyFlat1;
      int depth = reader.Depth;
      while (reader.Read())
      {
        if (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || reader.Depth > depth)
        {
          if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
          {
            object obj = reader.Value;
          }
        }
        else
          break;
      }
      return preset;
    }

    /// <summary>
    /// Reads a light rig. rot uses ReadLatLon just as the camera does, rig is cast to
    /// LightingPreset into Label, and dir is cast to LightRigDirection into Marker. Both casts keep
    /// numbers that have no named member.
    /// </summary>
    public static ChartLabelOptions ReadLightRig(Newtonsoft.Json.JsonTextReader reader)
    {
      ChartLabelOptions lightRig = new ChartLabelOptions();
      int depth = reader.Depth;
      while (reader.Read())
      {
        if (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || reader.Depth > depth)
        {
          if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
          {
            switch (reader.Value as string)
            {
              case "rot":
                lightRig.Format = ChartJsonReader.ReadLatLon(reader);
                continue;
              case "rig":
                reader.Read();
                lightRig.Label = (LightingPreset) Convert.ToInt32(reader.Value);
                continue;
              case "dir":
                reader.Read();
                lightRig.Marker = (LightRigDirection) Convert.ToInt32(reader.Value);
                continue;
              default:
                continue;
            }
          }
        }
        else
          break;
      }
      return lightRig;
    }

    /// <summary>
    /// Builds a 3D scene from nested readers: camera into Display, lightRig into Labels, backdrop
    /// into Trend. Each nested reader returns on its own EndObject, and the next Read here moves
    /// past it, so that EndObject is never mistaken for the scene's end.
    /// </summary>
    public static ChartSeriesOptions2 ReadScene3D(Newtonsoft.Json.JsonTextReader reader)
    {
      ChartSeriesOptions2 scene = new ChartSeriesOptions2();
      int depth = reader.Depth;
      while (reader.Read())
      {
        if (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || reader.Depth > depth)
        {
          if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
          {
            switch (reader.Value as string)
            {
              case "camera":
                scene.Display = ChartJsonReader.ReadCamera(reader);
                continue;
              case "lightRig":
                scene.Labels = ChartJsonReader.ReadLightRig(reader);
                continue;
              case "backdrop":
                scene.Trend = ChartJsonReader.ReadBackdrop(reader);
                continue;
              case "extLst":
                scene.Color = ChartJsonReader.ReadExtensionList(reader);
                continue;
              default:
                continue;
            }
          }
        }
        else
          break;
      }
      return scene;
    }

    /// <summary>
    /// Reads a backdrop. anchor is read as a point into Axis; norm and up both use ReadOffset3D and
    /// differ only in their target, Marker for norm and Secondary for up.
    /// </summary>
    public static ChartTrendOptions ReadBackdrop(Newtonsoft.Json.JsonTextReader reader)
    {
      ChartTrendOptions backdrop = new ChartTrendOptions();
      int depth = reader.Depth;
      while (reader.Read())
      {
        if (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || reader.Depth > depth)
        {
          if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
          {
            switch (reader.Value as string)
            {
              case "anchor":
                backdrop.Axis = ChartJsonReader.ReadPoint3D(reader);
                continue;
              case "norm":
                backdrop.Marker = ChartJsonReader.ReadOffset3D(reader);
                continue;
              case "up":
                backdrop.Secondary = ChartJsonReader.ReadOffset3D(reader);
                continue;
              case "extLst":
                backdrop.Color = ChartJsonReader.ReadExtensionList(reader);
                continue;
              default:
                continue;
            }
          }
        }
        else
          break;
      }
      return backdrop;
    }

    /// <summary>
    /// Always returns BevelPreset.relaxedInset regardless of content; the loop only moves the
    /// reader to the object's EndObject so the caller resumes after it.
    /// </summary>
    public static BevelPreset ReadInsetDefault(Newtonsoft.Json.JsonTextReader reader)
    {
      BevelPreset preset = BevelPreset.relaxedInset;
      int depth = reader.Depth;
      while (reader.Read())
      {
        if (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject || reader.Depth > depth)
        {
          if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
          {
            object obj = reader.Value;
          }
        }
        else
          break;
      }
      return preset;
    }
  }
}
