/*
 * Rebuilds a worksheet's drawing part as the spreadsheet engine's drawing model. WriteTo parses
 * the part from a stream, passes each top-level node to ConvertDrawingNode and appends the
 * resulting anchored shapes to the sheet's shape list. The static Convert methods walk the parsed
 * tree from the top down, and most of them return null for a missing node, so absent branches stay
 * null in the output. One relations dictionary is passed through the converters that can point at
 * other parts: a hyperlink target, a chart series binding or an image registers there under a
 * string key. After every shape exists, WriteTo matches the part's metadata entries against those
 * keys and attaches each registered object to its relationship target. The internal Parse and
 * chart converters form a second chain that takes no dictionary.
 */
using System;
using ChartSeries = GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeries; // two imported namespaces hold this name: the one this file means
using ShapeLink = GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeLink; // two imported namespaces hold this name: the one this file means
using TextFormat2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextFormat2; // two imported namespaces hold this name: the one this file means
using MarkerFormat = GrapeCity.Documents.Excel.AutoIo.Drawing.MarkerFormat; // two imported namespaces hold this name: the one this file means
using FormatOptions = GrapeCity.Documents.Excel.AutoIo.Drawing.FormatOptions; // two imported namespaces hold this name: the one this file means
using DataLabel = GrapeCity.Documents.Excel.AutoIo.Drawing.DataLabel; // two imported namespaces hold this name: the one this file means
using PlotArea = GrapeCity.Documents.Excel.AutoIo.Drawing.PlotArea; // two imported namespaces hold this name: the one this file means
using ShapeLayout = GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeLayout; // two imported namespaces hold this name: the one this file means
using SeriesList = GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesList; // two imported namespaces hold this name: the one this file means
using FormatHolder = GrapeCity.Documents.Excel.AutoIo.Drawing.FormatHolder; // two imported namespaces hold this name: the one this file means
using System.Collections.Generic;
using System.IO;
using System.Linq;

using GrapeCity.Documents.Excel.AutoIo.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using ShapeStyle = GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyle; // two imported namespaces hold this name: the one this file means
using Io = GrapeCity.Documents.Excel.AutoIo.Drawing;
using Oo = GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
 // The spreadsheet engine's NamedColor stands in the global namespace, which outranks this file's usings.
 using NamedColor = GrapeCity.Documents.Excel.Drawing.OOModels.NamedColor;

 /// <summary>
 /// Converts one drawing part into the shapes of one sheet. An instance is bound to a sheet and a
 /// workbook context. The converters are static and keep no state between calls; the only thing
 /// shared across a conversion is the relations dictionary that WriteTo creates and passes in.
 /// </summary>
 internal class DrawingPartLoader : JsonPartReader
 {
  /// <summary>
  /// Destination sheet: WriteTo appends the converted shapes to its DrawingObjects.ShapeItems and
  /// points its Events.Shapes at that same collection.
  /// </summary>
  private readonly Worksheet3 sheet;

  /// <summary>
  /// Keeps the sheet and stores the context in the inherited Workbook property. WriteTo later reads
  /// DrawingsByKey, shapeMap and shapeMapSecondary from it to file images and chart relationships,
  /// so the context passed here must be the workbook that owns those maps.
  /// </summary>
  public DrawingPartLoader(Worksheet3 sheet, WorkbookContext context)
  {
   this.sheet = sheet;
   base.Workbook = context;
  }

  /// <summary>
  /// Runs in two passes that must stay in this order. The first converts every child node and fills
  /// the relations dictionary. The second matches metadata entries against the keys collected in
  /// the first. Resolving before conversion would find an empty dictionary and attach nothing.
  /// </summary>
  public override void WriteTo(Stream stream)
  {
   // The part document does the raw parsing; everything after Read works on the in-memory Root it
   // exposes.
   var reader = new AutoIo.DrawingPartDocument();
   reader.Read(stream);
   DrawingObjectInfo drawing = reader.Root;
   // Maps a key string to every object that named it. Two shapes that reference the same key
   // therefore both get resolved by one metadata entry.
   var relations = new Dictionary<string, List<object>>();
   if (drawing.Children != null)
   {
    // Events.Shapes receives the very collection that the loop below fills, not a copy. A part
    // without children leaves both the collection and Events.Shapes untouched.
    var shapes = sheet.DrawingObjects.ShapeItems;
    sheet.Events.Shapes = shapes;
    // The foreach casts each child to Io.ShapeFormat, so a child of another runtime type throws
    // InvalidCastException. Nodes that convert to null, because they carry no recognised anchor,
    // are dropped instead of being added.
    foreach (Io.ShapeFormat node in drawing.Children)
    {
     var shape = DrawingPartLoader.ConvertDrawingNode(node, relations);
     if (shape != null)
      shapes.Add(shape);
    }
   }
   // Each metadata entry pairs a Kind with a Target and a Source. An entry whose Kind matches no
   // collected key does nothing. A key that no entry matches leaves its objects as the converters
   // built them.
   if (drawing.Info != null && drawing.Info.Entries != null)
   {
    foreach (MetadataItem item in drawing.Info.Entries)
    {
     List<object> targets;
     // One key may hold objects of several types, so each object is dispatched on its runtime type
     // below.
     if (relations.TryGetValue(item.Kind, out targets) && targets != null)
     {
      foreach (var obj in targets)
      {
       // Image data is filed on the workbook under its target path with the leading "../" cut off,
       // so "../media/image1.png" is filed as "media/image1.png". A target without that prefix
       // files nothing.
       if (obj is Oo.ImageData)
       {
        var image = obj as Oo.ImageData;
        string target = item.Target;
        if (target.StartsWith("../"))
        {
         target = target.Substring(3);
         List<Oo.ImageData> images;
         // Several images may resolve to one path, so DrawingsByKey keeps a list per path. The
         // list is created on first use and appended to afterwards.
         if (!base.Workbook.DrawingsByKey.TryGetValue(target, out images))
         {
          images = new List<Oo.ImageData>();
          base.Workbook.DrawingsByKey.Add(target, images);
         }
         images.Add(image);
        }
       }
       else if (obj is ChartSeriesBinding binding)
       {
        string target = item.Target;
        if (target.StartsWith("../"))
        {
         target = target.Substring(3);
         // "chartEx" is tested before "chart" because every chartEx path also contains "chart".
         // For example, charts/chartEx1.xml goes to shapeMap and charts/chart1.xml to
         // shapeMapSecondary. The stored Relationship keeps the unstripped Target, with the
         // entry's Kind as Id and its Source as Type.
         if (target.Contains("chartEx"))
         {
          // Each binding keeps the first relationship recorded for it. A later entry for the same
          // binding is ignored instead of making Dictionary.Add throw on a duplicate key.
          if (!base.Workbook.shapeMap.ContainsKey(binding))
           base.Workbook.shapeMap.Add(binding, new Relationship() { Id = item.Kind, Target = item.Target, Type = item.Source });
         }
         else if (target.Contains("chart"))
         {
          if (!base.Workbook.shapeMapSecondary.ContainsKey(binding))
           base.Workbook.shapeMapSecondary.Add(binding, new Relationship() { Id = item.Kind, Target = item.Target, Type = item.Source });
         }
        }
       }
       else if (obj is TextBodyProperties)
       {
        // ConvertHyperlinkTarget set Caption from the node's Id. Here the relationship target
        // replaces it. The object is the same instance held as Crop in the shape tree, so the
        // shape sees the new caption.
        var properties = obj as TextBodyProperties;
        properties.Caption = item.Target;
       }
      }
     }
    }
   }
  }

  // Drawings
  public static AnchoredShape ConvertDrawingNode(Io.ShapeFormat node, Dictionary<string, List<object>> relations)
  {
   // Picks the first present anchor in a fixed order: Line, then Effect, then Fill. A node
   // carrying several anchors yields only the first. Line builds a OneCellAnchor through
   // ConvertShape, Effect builds an AbsoluteAnchor through ConvertPicture, and Fill builds a
   // TwoCellAnchor through ConvertConnector.
   if (node == null)
    return null;

   if (node.Line != null)
    return ConvertShape(node.Line, relations);

   if (node.Effect != null)
    return ConvertPicture(node.Effect, relations);

   if (node.Fill != null)
    return ConvertConnector(node.Fill, relations);

   // Without a direct anchor, the node may wrap one inside Text.Style. The same Line, Effect, Fill
   // order applies, and the result is tied to a group reference identified by Style.Content. A
   // node with none of these converts to null, which WriteTo drops.
   if (node.Text != null)
   {
    Io.TextStyle content = node.Text.Style;

    if (content != null)
    {
     if (content.Line != null)
      return AttachGroupReference(content.Content, ConvertShape(content.Line, relations));

     if (content.Effect != null)
      return AttachGroupReference(content.Content, ConvertPicture(content.Effect, relations));

     if (content.Fill != null)
      return AttachGroupReference(content.Content, ConvertConnector(content.Fill, relations));
    }
   }

   return null;
  }

  /// <summary>
  /// Wraps an already converted anchor in a ShapeGroup2 whose reference carries the given id. The
  /// reference also points back at the anchor when that anchor is a TwoCellAnchor or a
  /// OneCellAnchor; an AbsoluteAnchor gets only the id. The shape must not be null. Every caller
  /// passes the result of converting a node it has just checked for null, so the result is never
  /// null.
  /// </summary>
  private static AnchoredShape AttachGroupReference(string id, AnchoredShape shape)
  {
   ShapeGroup2 group = new ShapeGroup2 { Reference = new ShapeReference3 { Identifier = id } };

   if (shape is TwoCellAnchor twoCell)
    group.Reference.TwoCellAnchor = twoCell;
   else if (shape is OneCellAnchor oneCell)
    group.Reference.OneCellAnchor = oneCell;

   // The anchor points up to its group for every anchor type, even when the group's reference
   // holds no link back to the anchor.
   shape.Parent = group;

   return shape;
  }

  // CT_TwoCellAnchor
  public static TwoCellAnchor ConvertConnector(FillFormat2 node, Dictionary<string, List<object>> relations)
  {
   // Builds a TwoCellAnchor. AnchorType passes twoCell as ParseEnum's default, the from and to
   // cell markers come from Primary and Secondary, and visibility comes from Pattern. The
   // remaining parts are read either from the node or from a nested Text.Style; the test below
   // chooses which.
   if (node == null)
    return null;

   // The optional nested style. When it is null, every "?." below yields null and the "??" falls
   // back to the node's own member.
   var content = node.Text?.Style;

   TwoCellAnchor r = new TwoCellAnchor
   {
    AnchorType = AutoIo.ValueConversions.ParseEnum(node.Key, AnchorBehavior.twoCell),
    Geometry = ConvertHyperlinkRange(node.Primary),
    Chart = ConvertHyperlinkRange(node.Secondary),
    Visibility = ConvertEmbedSize(node.Pattern)
   };

   // When the nested style carries a formula in PatternData.Effects.Settings.Effect, the parts are
   // taken from the node itself, not from content, and the formula text is also recorded as
   // grouping data. Any null link in that chain sends control to the else branch.
   if (content != null && content.PatternData != null && content.PatternData.Effects != null && content.PatternData.Effects.Settings != null && content.PatternData.Effects.Settings.Effect != null)
   {
    // TwoCellAnchor has its own Geometry and Chart, which the initializer filled with cell
    // markers. The casts to AnchoredShape write the base-class members of the same names, so the
    // markers survive beside the converted shape style and graphic frame.
    r.Definition = ConvertGraphicFrame(node.Properties, relations);
    r.Group = ConvertGroupShape(node.Gradient, relations);
    ((AnchoredShape)r).Geometry = ConvertShapeStyle(node.PatternData, relations);
    r.Connector = ConvertGraphicObject(node.Picture, relations);
    ((AnchoredShape)r).Chart = ConvertGraphicFrameEntry(node.Shadow, relations);
    // The formula text is stored twice. It goes into the ShapeGroupInfo's own Reference, and,
    // through the ShapeGroup2 view, into a nested ShapeReference3 geometry as the formula of a
    // series binding. The two Reference members differ in type, which is why the cast is needed to
    // reach the second.
    ShapeGroupInfo grouping = new ShapeGroupInfo { Reference = content.PatternData.Effects.Settings.Effect.Text };
    ((ShapeGroup2)grouping).Reference = new ShapeReference3 { Geometry = new Oo.ShapeGeometry { Content = new ChartSeriesSet { Series = new ChartSeriesBinding { Reference = new ChartFormulaRef { Formula = content.PatternData.Effects.Settings.Effect.Text } } } } };
    r.Grouping = grouping;
   }
   else
   {
    // Each part prefers the nested style's member and falls back to the node's, member by member.
    // If content exists but lacks, say, Gradient, only Group comes from the node while the other
    // parts still come from content.
    r.Definition = ConvertGraphicFrame(content?.Properties ?? node.Properties, relations);
    r.Group = ConvertGroupShape(content?.Gradient ?? node.Gradient, relations);
    ((AnchoredShape)r).Geometry = ConvertShapeStyle(content?.PatternData ?? node.PatternData, relations);
    r.Connector = ConvertGraphicObject(content?.Picture ?? node.Picture, relations);
    ((AnchoredShape)r).Chart = ConvertGraphicFrameEntry(content?.Shadow ?? node.Shadow, relations);
   }
   // Flags from five node parts are applied in this order. Each call overwrites only the flags it
   // carries, but every non-null set replaces the payload, so the last present set decides it.
   // These calls read the node's own parts even when content supplied the converted ones.
   ApplyExtensionFlags(r, node.Properties?.Scene3D);
   ApplyExtensionFlags(r, node.Picture?.Attributes);
   ApplyExtensionFlags(r, node.Shadow?.Attributes);
   ApplyExtensionFlags(r, node.Gradient?.Layout);
   ApplyExtensionFlags(r, node.PatternData?.Attributes);

   return r;
  }

  // CT_AbsoluteAnchor
  public static OneCellAnchor ConvertShape(LineFormat node, Dictionary<string, List<object>> relations)
  {
   // Builds a OneCellAnchor. The cell marker comes from Primary, the extent pair from Stops
   // through ConvertPointPairY, and visibility from Pattern. The initializer fills OneCellAnchor's
   // own Group and Connector; the casts below write the AnchoredShape members of those names, so
   // both sets of values are kept.
   if (node == null)
    return null;

   var content = node.Text?.Style;

   OneCellAnchor r = new OneCellAnchor
   {
    Group = ConvertHyperlinkRange(node.Primary),
    Connector = ConvertPointPairY(node.Stops),
    Visibility = ConvertEmbedSize(node.Pattern)
   };
   // Same member-by-member preference as ConvertConnector's fallback branch: the nested style
   // first, then the node.
   r.Definition = ConvertGraphicFrame(content?.Properties ?? node.Properties, relations);
   ((AnchoredShape)r).Group = ConvertGroupShape(content?.Gradient ?? node.Gradient, relations);
   r.Geometry = ConvertShapeStyle(content?.PatternData ?? node.PatternData, relations);
   ((AnchoredShape)r).Connector = ConvertGraphicObject(content?.Picture ?? node.Picture, relations);
   r.Chart = ConvertGraphicFrameEntry(content?.Shadow ?? node.Shadow, relations);

   // As in the other anchor builders, flags come from the node's parts in the same fixed order,
   // and later sets override earlier ones for the flags they carry.
   ApplyExtensionFlags(r, node.Properties?.Scene3D);
   ApplyExtensionFlags(r, node.Picture?.Attributes);
   ApplyExtensionFlags(r, node.Shadow?.Attributes);
   ApplyExtensionFlags(r, node.Gradient?.Layout);
   ApplyExtensionFlags(r, node.PatternData?.Attributes);

   return r;
  }

  // CT_OneCellAnchor
  public static AbsoluteAnchor ConvertPicture(EffectFormat node, Dictionary<string, List<object>> relations)
  {
   // Builds an AbsoluteAnchor. The position pair comes from Colors through ConvertPointPair and
   // the extent pair from Stops through ConvertPointPairY. The anchor's own Definition and Group
   // hold those pairs, so the graphic frame and the group shape go through the AnchoredShape casts
   // instead.
   if (node == null)
    return null;

   var content = node.Text?.Style;

   AbsoluteAnchor r = new AbsoluteAnchor
   {
    Definition = ConvertPointPair(node.Colors),
    Group = ConvertPointPairY(node.Stops),
    Visibility = ConvertEmbedSize(node.Pattern)
   };
   ((AnchoredShape)r).Definition = ConvertGraphicFrame(content?.Properties ?? node.Properties, relations);
   ((AnchoredShape)r).Group = ConvertGroupShape(content?.Gradient ?? node.Gradient, relations);
   r.Geometry = ConvertShapeStyle(content?.PatternData ?? node.PatternData, relations);
   r.Connector = ConvertGraphicObject(content?.Picture ?? node.Picture, relations);
   r.Chart = ConvertGraphicFrameEntry(content?.Shadow ?? node.Shadow, relations);

   // The flag order matches the other two anchor builders, so all three anchor kinds settle
   // overlapping flags the same way.
   ApplyExtensionFlags(r, node.Properties?.Scene3D);
   ApplyExtensionFlags(r, node.Picture?.Attributes);
   ApplyExtensionFlags(r, node.Shadow?.Attributes);
   ApplyExtensionFlags(r, node.Gradient?.Layout);
   ApplyExtensionFlags(r, node.PatternData?.Attributes);

   return r;
  }

  /// <summary>
  /// Maps shape properties to a ShapeDefinition. Name becomes the alt text, Title feeds Printable
  /// with "1" as IsEnabled's second argument, and Description feeds AutoFit with "0". The nested
  /// converters receive the same relations dictionary, so hyperlinks and images deep inside still
  /// register.
  /// </summary>
  public static ShapeDefinition ConvertGraphicFrame(Io.ShapeProperties node, Dictionary<string, List<object>> relations)
  {
   if (node == null)
    return null;

   return new ShapeDefinition
   {
    AltText = node.Name,
    Printable = AutoIo.ValueConversions.IsEnabled(node.Title, "1"),
    AutoFit = AutoIo.ValueConversions.IsEnabled(node.Description, "0"),
    TextBoxInfo = ConvertGroupProperties(node.Geometry, relations),
    LayoutInfo = ConvertChartShape(node.SoftEdge, relations),
    Layout = ConvertEffectList(node.Reflection),
    ExtraData = ConvertTableGrid(node.ThreeD, relations)
   };
  }

  /// <summary>
  /// Combines the non-visual part, which may register a hyperlink in relations, with the link part
  /// into one ShapeTextBox. Either half may be null on its own.
  /// </summary>
  public static ShapeTextBox ConvertGroupProperties(Io.ShapeGeometry node, Dictionary<string, List<object>> relations)
  {
   if (node == null)
    return null;

   return new ShapeTextBox
   {
    TextBox = ConvertNonVisualProperties(node.Metadata, relations),
    TextBoxBody = ConvertBlipFillProperties(node.Link)
   };
  }

  /// <summary>
  /// One of three places that feed the relations dictionary. The hyperlink built from Offset is
  /// registered under its Name, so that WriteTo can later replace its Caption with the relationship
  /// target.
  /// </summary>
  public static ImageOptions ConvertNonVisualProperties(ShapeMetadata node, Dictionary<string, List<object>> relations)
  {
   if (node == null)
    return null;

   var link = ConvertHyperlinkTarget(node.Offset);
   // A missing or empty name is not registered. A repeated name appends to the list already stored
   // under it, so every link with that name is resolved.
   if (link != null && !string.IsNullOrEmpty(link.Name))
   {
    List<object> targets;
    if (!relations.TryGetValue(link.Name, out targets))
    {
     targets = new List<object>();
     relations.Add(link.Name, targets);
    }

    // The registered object is the same instance stored as Crop below. WriteTo's later Caption
    // assignment is therefore visible through the returned ImageOptions.
    targets.Add(link);
   }

   // Only the Offset link is registered. The Size link, stored as Border, is converted the same
   // way but never resolved by WriteTo.
   return new ImageOptions
   {
    Dpi = AutoIo.IntegerValue.ToIntOrZero(node.Id),
    Caption = node.Label,
    LinkTarget = node.AltText,
    IsLinked = AutoIo.ValueConversions.IsEnabled(node.Tag, "0"),
    SourceUrl = node.Hint,
    Crop = link,
    Border = ConvertHyperlinkTarget(node.Size),
    Color = ConvertHyperlinkCollection(node.Arrow)
   };
  }

  /// <summary>
  /// Builds the alt-text holder from a ShapeLink. Address feeds the decorative flag with "0" as
  /// IsEnabled's second argument, Hyperlink becomes a nested flag set, and Arrow becomes the
  /// filtered option list.
  /// </summary>
  public static ShapeAltText ConvertBlipFillProperties(ShapeLink node)
  {
   if (node == null)
    return null;

   return new ShapeAltText
   {
    IsDecorative = AutoIo.ValueConversions.IsEnabled(node.Address, "0"),
    Flags = ConvertAnchorOffset(node.Hyperlink),
    Color = ConvertHyperlinkCollection(node.Arrow)
   };
  }

  /// <summary>
  /// Two flags plus an option list. Both flags pass "0" as IsEnabled's second argument.
  /// </summary>
  public static ShapeFlagsB ConvertAnchorOffset(ShapeHyperlink node)
  {
   if (node == null)
    return null;

   return new ShapeFlagsB
   {
    Bordered = AutoIo.ValueConversions.IsEnabled(node.Target, "0"),
    Color = ConvertHyperlinkCollection(node.Arrow),
    AutoSize = AutoIo.ValueConversions.IsEnabled(node.First, "0")
   };
  }

  /// <summary>
  /// Maps a style set field by field into ChartOptions3. TextBody is the only part whose converter
  /// takes relations, reaching ConvertTextBodyProperties through ConvertParagraphProperties. The
  /// fields after ReflectionFormat use the internal chart converters, which take no dictionary.
  /// </summary>
  public static ChartOptions3 ConvertChartShape(Io.ShapeStyleSet node, Dictionary<string, List<object>> relations)
  {
   if (node == null)
    return null;

   return new ChartOptions3
   {
    Title = ConvertPictureFill(node.Fill),
    PlotOptions = ConvertLineGeometry(node.Font),
    SoftEdgeFormat = ConvertShapeTextBody(node.Border),
    AnchorOptions = ConvertHyperlinkCollection(node.Gradient),
    LegendOptions = ConvertEmptyCoordinate(node.LineStyle),
    LineFormat = ConvertTextStyle(node.LineDash),
    ShadowFormat = ConvertPathShape(node.TextSpacing),
    Format = ConvertParagraphProperties(node.TextBody, relations),
    GlowFormat = ConvertTextHighlight(node.TextBorder),
    ReflectionFormat = ConvertTextEffect(node.TextShadow),

    ColorMode = ParseBlendMode(node.Name),
    ChartModel = ConvertRangeAnchor(node.Hyperlink),
    StyleOptions = ConvertChartContainer(node.Lock),
    SeriesOptions = ConvertChartArea(node.Alignment),
    ShapeObject = ConvertChartLayout(node.CellFormat),
    LayoutOptions = ConvertLegend(node.CellBorder),
   };
  }

  /// <summary>
  /// Maps six parallel parts into ChartFloor, and the slot names do not follow the source names.
  /// Border feeds Fill, Shadow feeds Line, Glow feeds Shadow, Reflection feeds Glow, Bevel feeds
  /// SoftEdge and ThreeD feeds ThreeD. The same source-to-converter pairing recurs in the other
  /// PartFormats converters, some of which send Glow through ConvertChartElement.
  /// </summary>
  public static ChartFloor ConvertTextStyle(PartFormats node)
  {
   if (node == null)
    return null;

   return new ChartFloor
   {
    Fill = ConvertLineProperties(node.Border),
    Line = ConvertFillProperties(node.Shadow),
    Shadow = ConvertGeometryProperties(node.Glow),
    Glow = ConvertLineEnds(node.Reflection),
    SoftEdge = ConvertLineCaps(node.Bevel),
    ThreeD = ConvertLineJoin(node.ThreeD)
   };
  }

  /// <summary>
  /// Walks the group's items in order. Each item is classed by the first present of Text, Format,
  /// Drawing, a "grpSp" name, Content, Target and Layout2. Text and Format set single fields, so a
  /// later such item replaces an earlier one; the other kinds append children in document order. A
  /// null node or null Shapes gives null, but an empty Shapes list gives an empty group.
  /// </summary>
  public static GroupedShape ConvertGroupShape(IDrawingData node, Dictionary<string, List<object>> relations)
  {
   if (node == null || node.Shapes == null)
    return null;

   GroupedShape r = new GroupedShape();

   foreach (ChartSeries item in node.Shapes)
   {
    if (item.Text != null)
     r.ShapeData = ConvertConnectorShape(item.Text, relations);
    else if (item.Format != null)
     r.Margin = ConvertShapeGroupItem(item.Format, relations);
    else if (item.Drawing != null)
    {
     // Children stays null until the first child arrives, so a group whose items only set
     // ShapeData or Margin has no Children list at all.
     if (r.Children == null)
      r.Children = new List<ShapeBase3>();

     // The cast to ShapeBase3 is checked at run time. A converter result that is not a ShapeBase3
     // throws InvalidCastException instead of being skipped.
     r.Children.Add((ShapeBase3)ConvertGraphicObject(item.Drawing, relations));
    }
    else if (item.Name == "grpSp")
    {
     if (r.Children == null)
      r.Children = new List<ShapeBase3>();

     // A nested group recurses with the item itself as the new IDrawingData. A nested group
     // without Shapes converts to null and is left out; this is the only branch where a child can
     // be skipped.
     var group = ConvertGroupShape(item, relations);
     if (group != null)
      r.Children.Add(group);
    }
    else if (item.Content != null)
    {
     if (r.Children == null)
      r.Children = new List<ShapeBase3>();

     // ConvertShapeStyle returns a non-null geometry here, because Content was just checked, so
     // the cast sees a real object.
     r.Children.Add((ShapeBase3)ConvertShapeStyle(item.Content, relations));
    }
    else if (item.Target != null)
    {
     if (r.Children == null)
      r.Children = new List<ShapeBase3>();

     r.Children.Add((ShapeBase3)ConvertGraphicFrameEntry(item.Target, relations));
    }
    else if (item.Layout2 != null)
    {
     if (r.Children == null)
      r.Children = new List<ShapeBase3>();

     r.Children.Add((ShapeBase3)ConvertGraphicFrame(item.Layout2, relations));
    }
   }

   return r;
  }

  // CT_GroupShape
  public static ShapeMargin ConvertShapeGroupItem(ShapeFormat2 node, Dictionary<string, List<object>> relations)
  {
   // Pairs the group's non-visual properties, which may register a hyperlink in relations, with
   // its group shape properties from Line.
   if (node == null)
    return null;

   return new ShapeMargin
   {
    Margin = ConvertNonVisualProperties(node.Style, relations),
    MarginData = ConvertGroupOffset(node.Line),
   };
  }

  // CT_GroupShapeProperties
  public static ChartLegendOptions ConvertGroupOffset(Io.ShapeLine node)
  {
   // Wraps the group transform flags and the option list taken from Fill.
   if (node == null)
    return null;

   return new ChartLegendOptions
   {
    Flags = ConvertGroupTransform(node.Properties),
    Color = ConvertHyperlinkCollection(node.Fill),
   };
  }

  // CT_GroupTransform2D
  public static ShapeFlagsD ConvertGroupTransform(LineProperties node)
  {
   // Reads seven on/off flags, each passing "0" as IsEnabled's second argument, plus the option
   // list taken from Shadow.
   if (node == null)
    return null;

   return new ShapeFlagsD
   {
    Bold = AutoIo.ValueConversions.IsEnabled(node.FontName, "0"),
    Italic = AutoIo.ValueConversions.IsEnabled(node.FontStyle, "0"),
    Underline = AutoIo.ValueConversions.IsEnabled(node.FontColor, "0"),
    Strikethrough = AutoIo.ValueConversions.IsEnabled(node.FontSize, "0"),
    AllCaps = AutoIo.ValueConversions.IsEnabled(node.Spacing, "0"),
    Shadowed = AutoIo.ValueConversions.IsEnabled(node.Kerning, "0"),
    Outlined = AutoIo.ValueConversions.IsEnabled(node.Language, "0"),
    Color = ConvertHyperlinkCollection(node.Shadow)
   };
  }

  /// <summary>
  /// Converts the text-format part of a group. As in ConvertChartShape, TextBody is the only branch
  /// handed relations.
  /// </summary>
  public static ShapeData2 ConvertConnectorShape(TextFormat3 node, Dictionary<string, List<object>> relations)
  {
   if (node == null) return null;
   return new ShapeData2
   {
    RootNode = ConvertConnectorProperties(node.Style),
    Extent = ConvertHyperlinkCollection(node.Gradient),
    Geometry = ConvertEmptyCoordinate(node.LineStyle),
    Frame = ConvertTextStyle(node.LineDash),
    LockFlags = ConvertPathShape(node.TextSpacing),
    Effects = ConvertParagraphProperties(node.TextBody, relations),
    Outline = ConvertTextHighlight(node.TextBorder),
    Shadow = ConvertTextEffect(node.TextShadow),
   };
  }

  /// <summary>
  /// Weight comes from Coordinate. The head pairs come from the colour fields through
  /// ConvertPointPair and the tail pairs from the scheme fields through ConvertPointPairY. The two
  /// pair types differ, so the fields are not interchangeable.
  /// </summary>
  public static LineEndPair ConvertConnectorProperties(TextStyle2 node)
  {
   if (node == null) return null;
   return new LineEndPair
   {
    Weight = AutoIo.IntegerValue.ToIntOrZero(node.Coordinate),
    StartEnabled = AutoIo.ValueConversions.IsEnabled(node.Text, "0"),
    EndEnabled = AutoIo.ValueConversions.IsEnabled(node.Label, "0"),
    StartHead = ConvertPointPair(node.PrimaryColor),
    StartTail = ConvertPointPairY(node.PrimaryScheme),
    EndHead = ConvertPointPair(node.SecondaryColor),
    EndTail = ConvertPointPairY(node.SecondaryScheme)
   };
  }

  /// <summary>
  /// Builds an Oo.ShapeGeometry. The Geometry branch may register a hyperlink, and the Effects
  /// branch may register a chart series binding through ConvertShapeStyleLine.
  /// </summary>
  public static Oo.ShapeGeometry ConvertShapeStyle(ShapeContent node, Dictionary<string, List<object>> relations)
  {
   if (node == null) return null;

   return new Oo.ShapeGeometry
   {
    Name = node.Name,
    Flagged = AutoIo.ValueConversions.IsEnabled(node.Label, "0"),
    Transform = ConvertShapeStyleReference(node.Geometry, relations),
    DataSource = ConvertPictureFill(node.ColorInfo),
    Content = ConvertShapeStyleFill(node.Effects, relations)
   };
  }

  /// <summary>
  /// Combines bounds, whose non-visual part may register a hyperlink, with the path flags.
  /// </summary>
  public static Oo.ShapeTransform ConvertShapeStyleReference(ShapeGeometry2 node, Dictionary<string, List<object>> relations)
  {
   if (node == null) return null;
   return new Oo.ShapeTransform
   {
    Transform = ConvertNonVisualProperties(node.Bounds, relations),
    TransformData = ConvertShapeStyleColor(node.Path)
   };
  }

  /// <summary>
  /// Wraps the path flag set and the option list taken from Gradient.
  /// </summary>
  public static ChartTitleOptions ConvertShapeStyleColor(GeometryPath node)
  {
   if (node == null) return null;
   return new ChartTitleOptions
   {
    Flags = ConvertStyleColorModifiers(node.PathData),
    Color = ConvertHyperlinkCollection(node.Gradient)
   };
  }

  /// <summary>
  /// Six on/off flags from the path data, each passing "0" as IsEnabled's second argument, plus an
  /// option list.
  /// </summary>
  public static ShapeFlagsE ConvertStyleColorModifiers(PathProperties node)
  {
   if (node == null) return null;
   return new ShapeFlagsE
   {
    Subscript = AutoIo.ValueConversions.IsEnabled(node.Start, "0"),
    Superscript = AutoIo.ValueConversions.IsEnabled(node.End, "0"),
    Kerning = AutoIo.ValueConversions.IsEnabled(node.Step, "0"),
    Spacing = AutoIo.ValueConversions.IsEnabled(node.Stop, "0"),
    Ligatures = AutoIo.ValueConversions.IsEnabled(node.Offset, "0"),
    Numbered = AutoIo.ValueConversions.IsEnabled(node.Scale, "0"),
    Color = ConvertHyperlinkCollection(node.Fill)
   };
  }

  /// <summary>
  /// A ChartSeriesSet holds one series, converted from Settings.
  /// </summary>
  public static ChartSeriesSet ConvertShapeStyleFill(Io.ShapeEffects node, Dictionary<string, List<object>> relations)
  {
   if (node == null) return null;
   return new ChartSeriesSet
   {
    Series = ConvertShapeStyleLine(node.Settings, relations)
   };
  }

  /// <summary>
  /// Second feeder of relations. A binding whose label is present is registered under that label,
  /// so WriteTo can attach a chart relationship to it. The label comes from Value.Value and the
  /// formula from Effect.Text, and either may be absent independently of the other.
  /// </summary>
  public static ChartSeriesBinding ConvertShapeStyleLine(EffectSettings node, Dictionary<string, List<object>> relations)
  {
   if (node == null) return null;

   ChartDataBinding binding = null;
   if (node.Value != null)
    binding = new ChartDataBinding { Label = node.Value?.Value };

   ChartFormulaRef formula = null;
   if (node.Effect != null)
    formula = new ChartFormulaRef { Formula = node.Effect.Text };

   ChartSeriesBinding r = new ChartSeriesBinding
   {
    Name = node.Name,
    Binding = binding,
    Reference = formula
   };

   // Only a null label skips registration. Unlike the hyperlink names in
   // ConvertNonVisualProperties, there is no emptiness test here.
   if (r.Binding != null && r.Binding.Label != null)
   {
    List<object> targets;
    if (!relations.TryGetValue(r.Binding.Label, out targets))
    {
     targets = new List<object>();
     relations.Add(r.Binding.Label, targets);
    }

    // The binding object itself is stored. WriteTo later uses it as the key in the workbook's
    // shapeMap or shapeMapSecondary.
    targets.Add(r);
   }

   return r;
  }

  // CT_Group3DShape
  public static ShapeConnector ConvertGraphicObject(ShapeDrawing node, Dictionary<string, List<object>> relations)
  {
   // Builds a ShapeConnector. The transform's bounds and the style's text body may each register
   // relations, and Effects becomes the layout.
   if (node == null)
    return null;

   return new ShapeConnector
   {
    Name = node.Name,
    IsLocked = AutoIo.ValueConversions.IsEnabled(node.Label, "0"),
    Line = ConvertGraphicReference(node.Transform, relations),
    LayoutInfo = ConvertChartShape(node.Style, relations),
    Layout = ConvertEffectList(node.Effects)
   };
  }

  /// <summary>
  /// Pairs the bounds' non-visual properties, which may register a hyperlink, with the transform
  /// data.
  /// </summary>
  public static Oo.ShapeLine ConvertGraphicReference(Io.ShapeTransform node, Dictionary<string, List<object>> relations)
  {
   if (node == null)
    return null;

   return new Oo.ShapeLine
   {
    Line = ConvertNonVisualProperties(node.Bounds, relations),
    LineBody = ConvertGraphicProperties(node.Data)
   };
  }

  /// <summary>
  /// Offset becomes the flags, while Size and Scale both go through ConvertGraphicSize into the
  /// primary and secondary size pairs.
  /// </summary>
  public static GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions2 ConvertGraphicProperties(TransformData node)
  {
   if (node == null) return null;

   return new GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions2
   {
    Flags = ConvertGraphicPosition(node.Offset),
    Primary = ConvertGraphicSize(node.Size),
    Secondary = ConvertGraphicSize(node.Scale),
    Color = ConvertHyperlinkCollection(node.Fill)
   };
  }

  /// <summary>
  /// TransformOffset has two members named First. Its own First holds an option group that becomes
  /// Color, and the cast reaches the ShapeStrings member of that name, which is read as the
  /// AutoSize flag.
  /// </summary>
  public static ShapeFlagsA ConvertGraphicPosition(TransformOffset node)
  {
   if (node == null) return null;

   return new ShapeFlagsA
   {
    Color = ConvertHyperlinkCollection(node.First),
    AutoSize = AutoIo.ValueConversions.IsEnabled(((ShapeStrings)node).First, "0")
   };
  }

  /// <summary>
  /// Width and Height pass through ToIntOrZero into a SizePair.
  /// </summary>
  public static SizePair ConvertGraphicSize(TransformSize node)
  {
   if (node == null) return null;

   return new SizePair
   {
    Width = AutoIo.IntegerValue.ToIntOrZero(node.Width),
    Height = AutoIo.IntegerValue.ToIntOrZero(node.Height)
   };
  }

  /// <summary>
  /// Builds a ShapeChart. Two branches take relations: Anchor, whose bounds may register a
  /// hyperlink, and Position, whose text body may register an image.
  /// </summary>
  public static ShapeChart ConvertGraphicFrameEntry(ShapeAnchor node, Dictionary<string, List<object>> relations)
  {
   if (node == null) return null;
   return new ShapeChart
   {
    Title = node.Name,
    Enabled = AutoIo.ValueConversions.IsEnabled(node.Label, "0"),
    Effect = ConvertGraphicFrameContent(node.Anchor, relations),
    Effects = ConvertParagraphProperties(node.Position, relations),
    LayoutInfo = ConvertChartShape(node.Style, relations),
    Layout = ConvertEffectList(node.Effects)
   };
  }

  /// <summary>
  /// Pairs the anchor's non-visual properties, which may register a hyperlink, with the
  /// anchor-point transform.
  /// </summary>
  public static ShapeEffect ConvertGraphicFrameContent(AnchorInfo node, Dictionary<string, List<object>> relations)
  {
   if (node == null) return null;
   return new ShapeEffect
   {
    EffectBase = ConvertNonVisualProperties(node.Bounds, relations),
    EffectBody = ConvertGraphicFrameTransform(node.Info)
   };
  }

  /// <summary>
  /// IsVisible passes "1" as IsEnabled's second argument, while the neighbouring flag converters
  /// pass "0".
  /// </summary>
  public static ChartAxisOptions ConvertGraphicFrameTransform(AnchorPoint node)
  {
   if (node == null) return null;

   return new ChartAxisOptions
   {
    IsVisible = AutoIo.ValueConversions.IsEnabled(node.Name, "1"),
    Flags = ConvertGraphicFrameLocation(node.Mode),
    Color = ConvertHyperlinkCollection(node.Offset)
   };
  }

  /// <summary>
  /// As in ConvertGraphicPosition, the label has two members named First. The label's own First
  /// gives Embedded, and the ShapeStrings one, reached through the cast, gives Focusable.
  /// </summary>
  public static ShapeFlagsC ConvertGraphicFrameLocation(ShapeLabel node)
  {
   if (node == null) return null;

   return new ShapeFlagsC
   {
    Embedded = AutoIo.ValueConversions.IsEnabled(node.First, "0"),
    Color = ConvertHyperlinkCollection(node.Style),
    Focusable = AutoIo.ValueConversions.IsEnabled(((ShapeStrings)node).First, "0")
   };
  }

  /// <summary>
  /// Used by all three anchor builders for their Visibility. Both flags pass "1" as IsEnabled's
  /// second argument.
  /// </summary>
  public static ShapeVisibility ConvertEmbedSize(Io.NameValuePair node)
  {
   if (node == null)
    return null;

   return new ShapeVisibility
   {
    Visible = AutoIo.ValueConversions.IsEnabled(node.Name, "1"),
    Printable = AutoIo.ValueConversions.IsEnabled(node.Value, "1")
   };
  }

  /// <summary>
  /// Size comes from Color and the two enable flags from Id and Label. The head style is a
  /// ConvertPointPair range and the tail style a ConvertPointPairY range.
  /// </summary>
  public static LineEndSettings ConvertPictureFill(ShapeAnchor2 node)
  {
   if (node == null)
    return null;

   return new LineEndSettings
   {
    Size = AutoIo.IntegerValue.ToIntOrZero(node.Color),
    HeadEnabled = AutoIo.ValueConversions.IsEnabled(node.Id, "0"),
    TailEnabled = AutoIo.ValueConversions.IsEnabled(node.Label, "0"),
    HeadStyle = ConvertPointPair(node.Fill),
    TailStyle = ConvertPointPairY(node.Outline)
   };
  }

  /// <summary>
  /// Start and End pass through GetLongOrDefault into an OoLongRangeB. ConvertPointPairY does the
  /// same for Low and High but yields the separate OoLongRangeC type.
  /// </summary>
  public static OoLongRangeB ConvertPointPair(GradientStops node)
  {
   if (node == null)
    return null;

   return new OoLongRangeB
   {
    Low = AutoIo.IntegerValue.GetLongOrDefault(node.Start),
    High = AutoIo.IntegerValue.GetLongOrDefault(node.End)
   };
  }

  /// <summary>
  /// Low and High pass through GetLongOrDefault into an OoLongRangeC.
  /// </summary>
  public static OoLongRangeC ConvertPointPairY(ColorRange node)
  {
   if (node == null)
    return null;
   return new OoLongRangeC
   {
    Low = AutoIo.IntegerValue.GetLongOrDefault(node.Low),
    High = AutoIo.IntegerValue.GetLongOrDefault(node.High)
   };
  }

  /// <summary>
  /// Range parses Caption with AutoShapeType2.line as ParseEnum's default, and Items maps every
  /// entry through ConvertPoint.
  /// </summary>
  public static PlotOptions ConvertLineGeometry(LegendEntry node)
  {
   if (node == null)
    return null;

   return new PlotOptions
   {
    Range = AutoIo.ValueConversions.ParseEnum(node.Caption, AutoShapeType2.line),
    Items = ConvertPointList(node.Items)
   };
  }

  /// <summary>
  /// Copies the tag name and value straight across, without parsing.
  /// </summary>
  public static Oo.NameValuePair ConvertPoint(ValueTag node)
  {
   if (node == null)
    return null;

   return new Oo.NameValuePair
   {
    Name = node.TagName,
    Value = node.TagValue
   };
  }

  /// <summary>
  /// A null Entries leaves Items null. Otherwise every entry is converted in order, and a null
  /// entry becomes a null item, because ConvertPoint returns null for it.
  /// </summary>
  public static NameValueList ConvertPointList(GrapeCity.Documents.Excel.AutoIo.Drawing.EntryList node)
  {
   if (node == null)
    return null;

   return new NameValueList
   {
    Items = node.Entries?.Select(r => ConvertPoint(r))?.ToList()
   };
  }

  /// <summary>
  /// Records presence only, since the result carries no data. A present marker and a populated one
  /// convert alike, and only an absent one gives null.
  /// </summary>
  public static ChartPlotArea ConvertEmptyCoordinate(EmptyMarker node)
  {
   if (node == null)
    return null;

   return new ChartPlotArea();
  }

  /// <summary>
  /// Layout parses Title with DragAxis.none as ParseEnum's default, and IsSmooth always receives
  /// IsEnabled's result. ConvertTitleDefinition, the chart-side twin, sets IsSmooth only when
  /// Formula is present.
  /// </summary>
  public static ChartDataSeries ConvertPathShape(SeriesHolder2 node)
  {
   if (node == null)
    return null;

   return new ChartDataSeries
   {
    Layout = AutoIo.ValueConversions.ParseEnum(node.Title, DragAxis.none),
    IsSmooth = AutoIo.ValueConversions.IsEnabled(node.Formula, null),
    Trendlines = ConvertTextRuns(node.Values),
    Colors = ConvertTextInsets(node.Format),
    Markers = ConvertTextParagraph(node.Content),
    Labels = ConvertTextField(node.Image)
   };
  }

  /// <summary>
  /// Same six-part mapping as ConvertTextStyle, but into Oo.ShapeProperties. ConvertTextHighlight
  /// uses it for the left and right sides.
  /// </summary>
  public static Oo.ShapeProperties ConvertTextProperties(PartFormats node)
  {
   if (node == null)
    return null;

   return new Oo.ShapeProperties
   {
    Fill = ConvertLineProperties(node.Border),
    Line = ConvertFillProperties(node.Shadow),
    Shadow = ConvertGeometryProperties(node.Glow),
    Glow = ConvertLineEnds(node.Reflection),
    SoftEdge = ConvertLineCaps(node.Bevel),
    ThreeD = ConvertLineJoin(node.ThreeD)
   };
  }

  /// <summary>
  /// Layout comes from Fill through ConvertColorValue, so it is never null even when Fill is
  /// absent. The other six parts follow the usual PartFormats pairing.
  /// </summary>
  public static ChartTrendline ConvertTextRun(GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint node)
  {
   if (node == null)
    return null;

   return new ChartTrendline
   {
    Layout = ConvertColorValue(node.Fill),
    Fill = ConvertLineProperties(node.Border),
    Line = ConvertFillProperties(node.Shadow),
    Shadow = ConvertGeometryProperties(node.Glow),
    Glow = ConvertLineEnds(node.Reflection),
    SoftEdge = ConvertLineCaps(node.Bevel),
    ThreeD = ConvertLineJoin(node.ThreeD)
   };
  }

  /// <summary>
  /// A null Items leaves the list null. Otherwise each point converts in order, and a null point
  /// becomes a null trendline.
  /// </summary>
  public static TrendlineList ConvertTextRuns(ValueCollection2 node)
  {
   if (node == null)
    return null;

   return new TrendlineList
   {
    Items = node.Items?.Select(r => ConvertTextRun(r))?.ToList()
   };
  }

  /// <summary>
  /// Size comes from Color through ToIntOrZero, and Weight from IsEnabled with null as its second
  /// argument. ConvertLineWidth is the chart-side twin and sets Weight only when Text is present.
  /// </summary>
  public static LineFormatState ConvertTextParagraph(ContentBlock node)
  {
   if (node == null)
    return null;

   return new LineFormatState
   {
    Size = AutoIo.IntegerValue.ToIntOrZero(node.Color),
    Weight = AutoIo.ValueConversions.IsEnabled(node.Text, null)
   };
  }

  /// <summary>
  /// Outline parses Source with ImageClipShape.shape as ParseEnum's default, and Brush takes the
  /// four insets from Options.
  /// </summary>
  public static DataLabelFormat ConvertTextField(Io.ImageData node)
  {
   if (node == null)
    return null;

   return new DataLabelFormat
   {
    Outline = AutoIo.ValueConversions.ParseEnum(node.Source, ImageClipShape.shape),
    Brush = ConvertTextInsets(node.Options)
   };
  }

  /// <summary>
  /// All four edges go through ConvertColorValue, so a built EdgeValues always holds four non-null
  /// entries, each 0 where its side is missing.
  /// </summary>
  public static EdgeValues ConvertTextInsets(FormatOptions node)
  {
   if (node == null)
    return null;

   return new EdgeValues
   {
    Left = ConvertColorValue(node.Body),
    Top = ConvertColorValue(node.Outline),
    Right = ConvertColorValue(node.Effects),
    Bottom = ConvertColorValue(node.Background)
   };
  }

  /// <summary>
  /// Index is the long read from Color, cast to uint. In an unchecked context a value outside
  /// uint's range wraps, so -1 becomes 4294967295. Style is the only part handed relations, so it
  /// is where an image can be registered.
  /// </summary>
  public static ChartDataPoint ConvertParagraphProperties(ShapeRun node, Dictionary<string, List<object>> relations)
  {
   if (node == null)
    return null;

   return new ChartDataPoint
   {
    Index = (uint)AutoIo.IntegerValue.GetLongOrDefault(node.Color),
    Visible = AutoIo.ValueConversions.IsEnabled(node.Text, null),
    Details = ConvertTextBodyProperties(node.Style, relations),
    Fill3 = ConvertTextInsets(node.Options),
    Layout = ConvertTextCharacterProperties(node.Shape),
    Geometry = ConvertTextTabStop(node.Layout)
   };
  }

  /// <summary>
  /// Keeps the kerning value as Limits. ConvertEmptyBulletSpacing, the chart-side twin, records
  /// presence only.
  /// </summary>
  public static ShapeRenderOptions ConvertBulletSpacing(KerningInfo node)
  {
   if (node == null)
    return null;

   return new ShapeRenderOptions
   {
    Limits = ConvertColorValue(node.Value)
   };
  }

  /// <summary>
  /// Third feeder of relations. Every result gets a fresh Oo.ImageData, and when FamilyName is
  /// present that image is registered under it, so WriteTo can file it on the workbook by target
  /// path. With no FamilyName the image stays unregistered.
  /// </summary>
  public static ChartFormatting ConvertTextBodyProperties(Io.FontSettings node, Dictionary<string, List<object>> relations)
  {
   if (node == null)
    return null;

   // Border uses Spacing.Paragraphs when present, otherwise Spacing.TabStops.Stops, and is null
   // when Spacing or both lists are absent. ConvertFirstTextStyle then reads only the first entry
   // of the chosen list.
   ChartFormatting format = new ChartFormatting
   {
    Text = node.FamilyName,
    Kind = AutoIo.ValueConversions.ParseEnum(node.StyleName, GrapeCity.Documents.Excel.Drawing.OOModels.PrintQuality2.none),
    ErrorBar = ConvertTextBullet(node.Size),
    Border = node.Spacing != null ? ConvertFirstTextStyle(node.Spacing.Paragraphs != null ? node.Spacing.Paragraphs : node.Spacing.TabStops != null ? node.Spacing.TabStops.Stops : null) : null,
    Options = ConvertTextBulletFont(node.Decoration),
    Padding = ConvertTextBulletColor(node.Emphasis),
    Font = ConvertHyperlinkCollection(node.Theme),
    Marker = ConvertBulletSpacing(node.Kerning),
    Image = new Oo.ImageData()
   };

   if (format.Text != null)
   {
    List<object> targets;
    if (!relations.TryGetValue(format.Text, out targets))
    {
     targets = new List<object>();
     relations.Add(format.Text, targets);
    }

    // The registered instance is the one left on format.Image, so the workbook's list and this
    // shape share the same object.
    targets.Add(format.Image);
   }

   return format;
  }

  /// <summary>
  /// Only the first element is used, and a null or empty list gives null. A null first element
  /// gives a ShapeFormat with every part null, because each of the six converters returns null for
  /// null.
  /// </summary>
  public static Oo.ShapeFormat ConvertFirstTextStyle(IReadOnlyList<PartFormats> node)
  {
   if (node == null || node.Count == 0) return null;
   return new Oo.ShapeFormat
   {
    Glow = ConvertGeometryProperties(node[0]?.Glow),
    Reflection = ConvertLineJoin(node[0]?.ThreeD),
    Effects = ConvertLineCaps(node[0]?.Bevel),
    Fill = ConvertLineProperties(node[0]?.Border),
    Line = ConvertFillProperties(node[0]?.Shadow),
    Shadow = ConvertLineEnds(node[0]?.Reflection)
   };
  }

  /// <summary>
  /// Keeps the font size value as Limits, which is never null because it goes through
  /// ConvertColorValue.
  /// </summary>
  public static ShapeGroupData ConvertTextBullet(Io.FontSize node)
  {
   if (node == null)
    return null;

   return new ShapeGroupData
   {
    Limits = ConvertColorValue(node.Value)
   };
  }

  /// <summary>
  /// Records presence only; the decoration content is not read.
  /// </summary>
  public static PlaceholderOptions ConvertTextBulletFont(DecorationMarker node)
  {
   if (node == null)
    return null;

   return new PlaceholderOptions();
  }

  /// <summary>
  /// Bold becomes Top and Italic becomes Bottom, both through ConvertColorValue, so neither is null
  /// on a built object.
  /// </summary>
  public static GrapeCity.Documents.Excel.Drawing.OOModels.PaddingOptions ConvertTextBulletColor(EmphasisInfo node)
  {
   if (node == null)
    return null;

   return new GrapeCity.Documents.Excel.Drawing.OOModels.PaddingOptions
   {
    Top = ConvertColorValue(node.Bold),
    Bottom = ConvertColorValue(node.Italic)
   };
  }

  /// <summary>
  /// Width and Height come from Primary and Secondary, Margin and Padding from Fill and Stroke.
  /// Anchor parses Description with Alignment.tl as ParseEnum's default. ConvertCharacterStyle, the
  /// chart-side twin, sets only Alignment and Anchor, and its anchor default is Alignment.b.
  /// </summary>
  public static ChartSeriesLayout ConvertTextCharacterProperties(ShapeProperties2 node)
  {
   if (node == null)
    return null;

   return new ChartSeriesLayout
   {
    Width = AutoIo.IntegerValue.GetLongOrDefault(node.Primary),
    Height = AutoIo.IntegerValue.GetLongOrDefault(node.Secondary),
    Margin = ConvertColorValue(node.Fill),
    Padding = ConvertColorValue(node.Stroke),
    Alignment = AutoIo.ValueConversions.ParseEnum(node.Name, DragAxis.none),
    Anchor = AutoIo.ValueConversions.ParseEnum(node.Description, Alignment.tl)
   };
  }

  /// <summary>
  /// Only the insets survive, taken from Options through ConvertTextInsets.
  /// </summary>
  public static PlotAreaOptions ConvertTextTabStop(GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutOptions node)
  {
   if (node == null)
    return null;

   return new PlotAreaOptions
   {
    Fill = ConvertTextInsets(node.Options)
   };
  }

  /// <summary>
  /// Scale parses Name with pct5 as ParseEnum's default. Left and Right become the two sides
  /// through ConvertTextProperties.
  /// </summary>
  public static ChartAxisLink ConvertTextHighlight(SidePair node)
  {
   if (node == null)
    return null;

   return new ChartAxisLink
   {
    Scale = AutoIo.ValueConversions.ParseEnum(node.Name, GrapeCity.Documents.Excel.Drawing.OOModels.PatternFillStyle.pct5),
    Primary = ConvertTextProperties(node.Left),
    Secondary = ConvertTextProperties(node.Right)
   };
  }

  /// <summary>
  /// Records presence only.
  /// </summary>
  public static ChartScatterElement ConvertTextEffect(PlaceholderMarker node)
  {
   if (node == null)
    return null;

   return new ChartScatterElement();
  }

  /// <summary>
  /// SeriesIndex separates absence from a value: with no Color it is -1, and a Color holding 2
  /// gives 2. Kind is nullable, while Mode and AxisKind pass Single2 and Center2 as ParseEnum's
  /// default. The remaining fields reuse converters defined elsewhere in this class.
  /// </summary>
  public static ChartSeriesOptions3 ConvertShapeTextBody(ShapeProperties3 node)
  {
   if (node == null)
    return null;

   return new ChartSeriesOptions3
   {
    SeriesIndex = node.Color == null ? -1 : AutoIo.IntegerValue.GetLongOrDefault(node.Color),
    Kind = AutoIo.ValueConversions.ParseNullableEnum<LineCapStyle2>(node.Title),
    Mode = AutoIo.ValueConversions.ParseEnum(node.Description, LineCompoundType.Single2),
    AxisKind = AutoIo.ValueConversions.ParseEnum(node.Alias, PenAlignment.Center2),
    ValueTrackerA = ConvertOutlineFill(node.PrimaryText),
    ValueTrackerB = ConvertOutlineFill(node.SecondaryText),
    DataLabels = ConvertHyperlinkCollection(node.Nodes),
    Title = ConvertEmptyCoordinate(node.PathStyle),
    PlotArea = ConvertTextStyle(node.FontStyle),
    Legend = ConvertPathShape(node.MarkerStyle),
    Axis = ConvertTextHighlight(node.TextBody),
    LineOptions = ConvertSolidFill(node.ShapeName),
    FillOptions = ConvertGradientStops(node.SeriesList),
    MarkerOptions = ConvertGradientFill(node.Fill),
    DataOptions = ConvertPatternFill(node.Line),
    BorderOptions = ConvertBlipFill(node.Effect),
   };
  }

  /// <summary>
  /// Format parses Value with LineDashStyle2.solid as ParseEnum's default.
  /// </summary>
  public static GrapeCity.Documents.Excel.Drawing.OOModels.FormatHolder ConvertSolidFill(ShapeName node)
  {
   if (node == null)
    return null;

   return new GrapeCity.Documents.Excel.Drawing.OOModels.FormatHolder
   {
    Format = AutoIo.ValueConversions.ParseEnum(node.Value, LineDashStyle2.solid)
   };
  }

  /// <summary>
  /// Minimum and Maximum become a RangePair through ConvertColorValue, so neither side is null.
  /// </summary>
  public static RangePair ConvertGradientStop(DataRange node)
  {
   if (node == null)
    return null;
   return new RangePair
   {
    First = ConvertColorValue(node.Minimum),
    Second = ConvertColorValue(node.Maximum)
   };
  }

  /// <summary>
  /// A null Items leaves Ranges null. Otherwise each entry converts in order, and a null entry
  /// becomes a null range.
  /// </summary>
  public static GrapeCity.Documents.Excel.Drawing.OOModels.RangeList ConvertGradientStops(SeriesList node)
  {
   if (node == null)
    return null;

   return new GrapeCity.Documents.Excel.Drawing.OOModels.RangeList
   {
    Ranges = node.Items?.Select(r => ConvertGradientStop(r))?.ToList()
   };
  }

  /// <summary>
  /// Records presence only.
  /// </summary>
  public static GrapeCity.Documents.Excel.Drawing.OOModels.DataOptions ConvertGradientFill(FillData2 node)
  {
   if (node == null)
    return null;

   return new GrapeCity.Documents.Excel.Drawing.OOModels.DataOptions();
  }

  /// <summary>
  /// Records presence only.
  /// </summary>
  public static MarkerOptions2 ConvertPatternFill(LineData2 node)
  {
   if (node == null)
    return null;

   return new MarkerOptions2();
  }

  /// <summary>
  /// The border value goes through ConvertColorValue, so it is 0 when Color is absent.
  /// </summary>
  public static BorderOptions ConvertBlipFill(EffectData node)
  {
   if (node == null)
    return null;

   return new BorderOptions
   {
    Border = ConvertColorValue(node.Color)
   };
  }

  /// <summary>
  /// The three enums pass none, sm and sm as ParseEnum's defaults, read from the node's FontName,
  /// FontSize and FontColor.
  /// </summary>
  public static ValueTracker ConvertOutlineFill(TextStyle3 node)
  {
   if (node == null)
    return null;
   return new ValueTracker
   {
    Value = AutoIo.ValueConversions.ParseEnum(node.FontName, LineEndType.none),
    Mode = AutoIo.ValueConversions.ParseEnum(node.FontSize, LineEndSize.sm),
    Kind = AutoIo.ValueConversions.ParseEnum(node.FontColor, LineEndLength.sm)
   };
  }

  /// <summary>
  /// Three transforms share ConvertEffectEntry. GroupText goes through ConvertEffectStyle, which
  /// also mirrors its parts into its text content.
  /// </summary>
  public static GrapeCity.Documents.Excel.Drawing.OOModels.ShapeLayout ConvertEffectList(GroupFormat node)
  {
   if (node == null)
    return null;

   return new GrapeCity.Documents.Excel.Drawing.OOModels.ShapeLayout
   {
    Origin = ConvertEffectEntry(node.MainTransform),
    ExtentBox = ConvertEffectEntry(node.LineTransform),
    Margin = ConvertEffectEntry(node.EffectTransform),
    Metrics = ConvertEffectStyle(node.GroupText)
   };
  }

  /// <summary>
  /// Size is the long read from Position, cast to uint. Bounds is always created, so a present
  /// transform never yields a null Bounds, even when all six parts are null.
  /// </summary>
  public static ShapeOffset2 ConvertEffectEntry(ShapeTransform2 node)
  {
   if (node == null)
    return null;

   return new ShapeOffset2
   {
    Size = (uint)AutoIo.IntegerValue.GetLongOrDefault(node.Position),
    Bounds = new ChartFloor
    {
     Fill = ConvertLineProperties(node.Rotation),
     Line = ConvertFillProperties(node.Scale),
     Shadow = ConvertGeometryProperties(node.Skew),
     Glow = ConvertLineEnds(node.Offset),
     SoftEdge = ConvertLineCaps(node.Anchor),
     ThreeD = ConvertLineJoin(node.Bounds)
    }
   };
  }

  /// <summary>
  /// BodyProperties parses Label with GridlineType.none as ParseEnum's default. The six parts
  /// follow the usual rotation, scale, skew, offset, anchor and bounds pairing.
  /// </summary>
  public static ShapeTextStyle ConvertEffectStyle(TextTransform node)
  {
   if (node == null)
    return null;

   ShapeTextStyle style = new ShapeTextStyle
   {
    BodyProperties = AutoIo.ValueConversions.ParseEnum(node.Label, GridlineType.none),
    Fill = ConvertLineProperties(node.Rotation),
    Line = ConvertFillProperties(node.Scale),
    Shadow = ConvertGeometryProperties(node.Skew),
    Glow = ConvertLineEnds(node.Offset),
    Effect = ConvertLineCaps(node.Anchor),
    Reflection = ConvertLineJoin(node.Bounds)
   };

   // TextContent is used without a null check, so ShapeTextStyle must supply it when constructed.
   // The new ChartFloor shares the six part objects with the style instead of copying them: Effect
   // appears as SoftEdge and Reflection as ThreeD. An edit through either path shows in both.
   style.TextContent.LineFormat = new ChartFloor();
   style.TextContent.LineFormat.Glow = style.Glow;
   style.TextContent.LineFormat.Fill = style.Fill;
   style.TextContent.LineFormat.SoftEdge = style.Effect;
   style.TextContent.LineFormat.ThreeD = style.Reflection;
   style.TextContent.LineFormat.Shadow = style.Shadow;
   style.TextContent.LineFormat.Line = style.Line;

   return style;
  }

  /// <summary>
  /// Three single values go through ConvertColorValue and are never null. Sixteen one-element
  /// sources are turned into lists through ValueConversions.ToList. ConvertFillProperties,
  /// ConvertLineEnds, ConvertLineCaps and ConvertLineJoin repeat this same order of sixteen list
  /// conversions over their own source members.
  /// </summary>
  public static OoDrawingModel ConvertLineProperties(ShapeStyle node)
  {
   if (node == null)
    return null;

   return new OoDrawingModel
   {
    SettingAf = ConvertColorValue(node.Fill),
    SettingAg = ConvertColorValue(node.Line),
    SettingAh = ConvertColorValue(node.Effect),
    ShapeAnchors = AutoIo.ValueConversions.ToList(ConvertSolidColor(node.Outline)),
    ShapeOffsets = AutoIo.ValueConversions.ToList(ConvertSolidColor(node.OutlineAlt)),
    NodesE = AutoIo.ValueConversions.ToList(ConvertNoFill(node.Shadow)),
    NodesF = AutoIo.ValueConversions.ToList(ConvertSchemeFill(node.Glow)),
    AnchorOffsets = AutoIo.ValueConversions.ToList(ConvertSolidColor(node.OutlineCopy)),
    SettingsJ = AutoIo.ValueConversions.ToList(ConvertAlphaModifier(node.SoftEdge)),
    SettingsI = AutoIo.ValueConversions.ToList(ConvertLumModifier(node.Reflection)),
    IntSettingsK = AutoIo.ValueConversions.ToList(ConvertHueModifier(node.Theme)),
    IntSettingsM = AutoIo.ValueConversions.ToList(ConvertSatModifier(node.Scene)),
    SettingsL = AutoIo.ValueConversions.ToList(ConvertLumModifier(node.ReflectionCopy)),
    ValuesN = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Shape3D)),
    ValuesP = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Shape3DAlt)),
    ValuesO = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Shape3DTop)),
    ValuesQ = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Shape3DBottom)),
    ValuesT = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Shape3DSide)),
    ValuesS = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Shape3DDepth))
   };
  }

  /// <summary>
  /// Payload comes from Caption through ParseHexColor. The lists follow ConvertLineProperties'
  /// order.
  /// </summary>
  public static SheetDrawingModel ConvertFillProperties(TextStyleSet node)
  {
   if (node == null)
    return null;

   return new SheetDrawingModel
   {
    Payload = AutoIo.ValueConversions.ParseHexColor(node.Caption),
    Anchors = AutoIo.ValueConversions.ToList(ConvertSolidColor(node.Outline)),
    Guides = AutoIo.ValueConversions.ToList(ConvertSolidColor(node.OutlineAlt)),
    Groups = AutoIo.ValueConversions.ToList(ConvertNoFill(node.Shadow)),
    Legends = AutoIo.ValueConversions.ToList(ConvertSchemeFill(node.Glow)),
    Notes = AutoIo.ValueConversions.ToList(ConvertSolidColor(node.OutlineCopy)),
    Borders = AutoIo.ValueConversions.ToList(ConvertAlphaModifier(node.SoftEdge)),
    Fills = AutoIo.ValueConversions.ToList(ConvertLumModifier(node.Reflection)),
    Lines = AutoIo.ValueConversions.ToList(ConvertHueModifier(node.Theme)),
    Textures = AutoIo.ValueConversions.ToList(ConvertSatModifier(node.Scene)),
    Shadows = AutoIo.ValueConversions.ToList(ConvertLumModifier(node.ReflectionCopy)),
    Paths = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Shape3D)),
    Labels = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Shape3DAlt)),
    Markers = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Shape3DTop)),
    Images = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Shape3DBottom)),
    Charts = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Shape3DSide)),
    Tables = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Shape3DDepth))
   };
  }

  /// <summary>
  /// Has no Theme hue list and only four Shape3D lists, but adds Lines from TextBody, Paths from
  /// Nodes and Images from EffectNodes. ConvertChartElement builds the same type from the same
  /// input. Its one difference is that Paths goes through ConvertColorTransform, whose body matches
  /// ConvertColorTransformEntry's.
  /// </summary>
  public static SheetDrawingInfo ConvertGeometryProperties(ChartFormat node)
  {
   if (node == null)
    return null;

   return new SheetDrawingInfo
   {
    Anchors = AutoIo.ValueConversions.ToList(ConvertSolidColor(node.Outline)),
    Guides = AutoIo.ValueConversions.ToList(ConvertSolidColor(node.OutlineAlt)),
    Groups = AutoIo.ValueConversions.ToList(ConvertNoFill(node.Shadow)),
    Legends = AutoIo.ValueConversions.ToList(ConvertSchemeFill(node.Glow)),
    Notes = AutoIo.ValueConversions.ToList(ConvertSolidColor(node.OutlineCopy)),
    Borders = AutoIo.ValueConversions.ToList(ConvertAlphaModifier(node.SoftEdge)),
    Fills = AutoIo.ValueConversions.ToList(ConvertLumModifier(node.Reflection)),
    Textures = AutoIo.ValueConversions.ToList(ConvertSatModifier(node.Scene)),
    Shadows = AutoIo.ValueConversions.ToList(ConvertLumModifier(node.ReflectionCopy)),
    Labels = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Shape3D)),
    Markers = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Shape3DAlt)),
    Charts = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Shape3DTop)),
    Tables = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Shape3DBottom)),
    Lines = AutoIo.ValueConversions.ToList(ConvertColorModifier(node.TextBody)),
    Paths = AutoIo.ValueConversions.ToList(ConvertColorTransformEntry(node.Nodes)),
    Images = AutoIo.ValueConversions.ToList(ConvertColorTransform(node.EffectNodes))
   };
  }

  /// <summary>
  /// The value comes from DoubleValueSource.GetIntOrZero on the node itself.
  /// </summary>
  public static OoIntSettingC ConvertColorTransform(DoubleValueSource node)
  {
   if (node == null)
    return null;

   return new OoIntSettingC
   {
    Value = DoubleValueSource.GetIntOrZero(node)
   };
  }

  /// <summary>
  /// The one converter here that never returns null. A missing value becomes an OoIntSettingD
  /// holding 0, which cannot be told apart from an explicit 0, so every field filled through this
  /// method is non-null.
  /// </summary>
  public static OoIntSettingD ConvertColorValue(AutoIo.PercentValue node)
  {
   if (node == null)
    return new OoIntSettingD { Value = 0 };

   return new OoIntSettingD { Value = AutoIo.PercentValue.GetIntOrZero(node) };
  }

  public static OoIntSettingC ConvertColorTransformEntry(DoubleValueSource node)
  {
   if (node == null)
    return null;

   return new OoIntSettingC
   {
    Value = DoubleValueSource.GetIntOrZero(node)
   };
  }

  /// <summary>
  /// The value comes from IntValueSource.GetIntOrZero on the node itself.
  /// </summary>
  public static OoIntSettingB ConvertColorModifier(IntValueSource node)
  {
   if (node == null)
    return null;

   return new OoIntSettingB
   {
    Value = IntValueSource.GetIntOrZero(node)
   };
  }

  /// <summary>
  /// Theme parses Name with SystemColor.scrollBar as ParseEnum's default, and Payload parses
  /// AltText as a hex colour. The lists follow the shared sixteen-step order.
  /// </summary>
  public static DrawingContainer ConvertLineEnds(Io.ChartStyle node)
  {
   if (node == null)
    return null;

   return new DrawingContainer
   {
    Theme = AutoIo.ValueConversions.ParseEnum<SystemColor>(node.Name, SystemColor.scrollBar),
    Payload = AutoIo.ValueConversions.ParseHexColor(node.AltText),
    RootItems = AutoIo.ValueConversions.ToList(ConvertSolidColor(node.Outline)),
    Items = AutoIo.ValueConversions.ToList(ConvertSolidColor(node.OutlineAlt)),
    Labels = AutoIo.ValueConversions.ToList(ConvertNoFill(node.Shadow)),
    Groups = AutoIo.ValueConversions.ToList(ConvertSchemeFill(node.Glow)),
    Outlines = AutoIo.ValueConversions.ToList(ConvertSolidColor(node.OutlineCopy)),
    Strokes = AutoIo.ValueConversions.ToList(ConvertAlphaModifier(node.SoftEdge)),
    Fills = AutoIo.ValueConversions.ToList(ConvertLumModifier(node.Reflection)),
    Shadows = AutoIo.ValueConversions.ToList(ConvertHueModifier(node.Theme)),
    Connectors = AutoIo.ValueConversions.ToList(ConvertSatModifier(node.Scene)),
    Effects = AutoIo.ValueConversions.ToList(ConvertLumModifier(node.ReflectionCopy)),
    LeftShapes = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Shape3D)),
    TopShapes = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Shape3DAlt)),
    RightShapes = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Shape3DTop)),
    BottomShapes = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Shape3DBottom)),
    BackShapes = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Shape3DSide)),
    FrontShapes = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Shape3DDepth)),
   };
  }

  /// <summary>
  /// Theme parses Text with ColorSchemeKind.bg1 as ParseEnum's default. The lists follow the shared
  /// order over the format's colour and measure members.
  /// </summary>
  public static DrawingContainerLite ConvertLineCaps(ShapeFormat4 node)
  {
   if (node == null)
    return null;

   return new DrawingContainerLite
   {
    Theme = AutoIo.ValueConversions.ParseEnum(node.Text, ColorSchemeKind.bg1),
    RootItems = AutoIo.ValueConversions.ToList(ConvertSolidColor(node.BackgroundColor)),
    Items = AutoIo.ValueConversions.ToList(ConvertSolidColor(node.ForegroundColor)),
    Labels = AutoIo.ValueConversions.ToList(ConvertNoFill(node.FillStyle)),
    Groups = AutoIo.ValueConversions.ToList(ConvertSchemeFill(node.EffectStyle)),
    Outlines = AutoIo.ValueConversions.ToList(ConvertSolidColor(node.TextColor)),
    Strokes = AutoIo.ValueConversions.ToList(ConvertAlphaModifier(node.FillColor)),
    Fills = AutoIo.ValueConversions.ToList(ConvertLumModifier(node.OutlineColor)),
    Shadows = AutoIo.ValueConversions.ToList(ConvertHueModifier(node.ScaleValue)),
    Connectors = AutoIo.ValueConversions.ToList(ConvertSatModifier(node.MarginValue)),
    Effects = AutoIo.ValueConversions.ToList(ConvertLumModifier(node.ShadowColor)),
    LeftShapes = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Width)),
    TopShapes = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Height)),
    RightShapes = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.OffsetX)),
    BottomShapes = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.OffsetY)),
    BackShapes = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.ScaleX)),
    FrontShapes = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.ScaleY))
   };
  }

  /// <summary>
  /// The theme value parses Text with NamedColor.aliceBlue as ParseEnum's default, where NamedColor
  /// is the alias declared above. The lists follow the shared order.
  /// </summary>
  public static DrawingModelCollections ConvertLineJoin(ShapeFormatWithText node)
  {
   if (node == null)
    return null;

   return new DrawingModelCollections
   {
    ThemeSettings = AutoIo.ValueConversions.ParseEnum(node.Text, NamedColor.aliceBlue),
    ShapeEntries = AutoIo.ValueConversions.ToList(ConvertSolidColor(node.BackgroundColor)),
    GroupEntries = AutoIo.ValueConversions.ToList(ConvertSolidColor(node.ForegroundColor)),
    TextEntries = AutoIo.ValueConversions.ToList(ConvertNoFill(node.FillStyle)),
    FillEntries = AutoIo.ValueConversions.ToList(ConvertSchemeFill(node.EffectStyle)),
    FrameEntries = AutoIo.ValueConversions.ToList(ConvertSolidColor(node.TextColor)),
    GuideEntries = AutoIo.ValueConversions.ToList(ConvertAlphaModifier(node.FillColor)),
    PathEntries = AutoIo.ValueConversions.ToList(ConvertLumModifier(node.OutlineColor)),
    LayerEntries = AutoIo.ValueConversions.ToList(ConvertHueModifier(node.ScaleValue)),
    HyperlinkEntries = AutoIo.ValueConversions.ToList(ConvertSatModifier(node.MarginValue)),
    AltPathEntries = AutoIo.ValueConversions.ToList(ConvertLumModifier(node.ShadowColor)),
    LineSegments = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Width)),
    CurveSegments = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Height)),
    ArcSegments = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.OffsetX)),
    CubicSegments = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.OffsetY)),
    CloseSegments = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.ScaleX)),
    QuadSegments = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.ScaleY)),
   };
  }

  /// <summary>
  /// Wraps the colour data, and the inner setting is never null because it goes through
  /// ConvertColorValue.
  /// </summary>
  public static OoSettingGroupC ConvertSolidColor(ColorValue node)
  {
   if (node == null)
    return null;
   return new OoSettingGroupC
   {
    Setting = ConvertColorValue(node.Data)
   };
  }

  /// <summary>
  /// Records presence only.
  /// </summary>
  public static OoEmptyModelA ConvertHslColor(PlaceholderFormat node)
  {
   if (node == null)
    return null;
   return new OoEmptyModelA();
  }

  /// <summary>
  /// Records presence only, and is used for every no-fill slot in the colour-model lists.
  /// </summary>
  public static OoEmptyModelB ConvertNoFill(FillFormat3 node)
  {
   if (node == null)
    return null;
   return new OoEmptyModelB();
  }

  /// <summary>
  /// Records presence only.
  /// </summary>
  public static OoEmptyModelC ConvertSchemeFill(EffectFormat2 node)
  {
   if (node == null)
    return null;
   return new OoEmptyModelC();
  }

  /// <summary>
  /// Wraps the fill colour data through ConvertColorValue.
  /// </summary>
  public static OoSettingGroupB ConvertAlphaModifier(FillColorValue node)
  {
   if (node == null)
    return null;
   return new OoSettingGroupB
   {
    Setting = ConvertColorValue(node.Data)
   };
  }

  /// <summary>
  /// Wraps the stroke colour data through ConvertColorValue.
  /// </summary>
  public static OoSettingGroupA ConvertLumModifier(StrokeColorValue node)
  {
   if (node == null)
    return null;
   return new OoSettingGroupA
   {
    Setting = ConvertColorValue(node.Data)
   };
  }

  /// <summary>
  /// The measure passes through ToIntOrZero into an OoIntSettingB.
  /// </summary>
  public static OoIntSettingB ConvertHueModifier(ScaleMeasure node)
  {
   if (node == null)
    return null;
   return new OoIntSettingB
   {
    Value = AutoIo.IntegerValue.ToIntOrZero(node.Measure)
   };
  }

  /// <summary>
  /// Like ConvertHueModifier, but yields the separate OoIntSettingA type.
  /// </summary>
  public static OoIntSettingA ConvertSatModifier(MarginMeasure node)
  {
   if (node == null)
    return null;

   return new OoIntSettingA
   {
    Value = AutoIo.IntegerValue.ToIntOrZero(node.Measure)
   };
  }

  /// <summary>
  /// A present node without Data gives Value 0, while an absent node gives null.
  /// </summary>
  public static OoIntSettingC ConvertPercentModifier(NumericValue node)
  {
   if (node == null)
    return null;

   return new OoIntSettingC { Value = node.Data?.GetIntValue() ?? 0 };
  }

  /// <summary>
  /// Records presence only.
  /// </summary>
  public static OoEmptyModelD ConvertTintModifier(AnchorPoint2 node)
  {
   if (node == null)
    return null;
   return new OoEmptyModelD();
  }

  /// <summary>
  /// Records presence only.
  /// </summary>
  public static OoEmptyModelE ConvertShadeModifier(AnchorOffset node)
  {
   if (node == null)
    return null;
   return new OoEmptyModelE();
  }

  // CT_ShapeStyle
  public static ShapeLayers ConvertCellGroup(StyleGroup node, Dictionary<string, List<object>> relations)
  {
   // Classes each fill by the first present of Primary, Solid, Gradient, Pattern and Texture.
   // Primary and Solid set single layers, so the last such fill wins. The other three kinds append
   // to Items in order. A group without Fills gives an empty ShapeLayers, not null.
   if (node == null)
    return null;

   ShapeLayers r = new ShapeLayers();
   if (node.Fills != null)
   {
    foreach (FillSettings fill in node.Fills)
    {
     if (fill.Primary != null)
      r.PrimaryLayer = ConvertCellProperties(fill.Primary, relations);
     else if (fill.Solid != null)
      r.SecondaryLayer = ConvertCellTextBody(fill.Solid, relations);
     else if (fill.Gradient != null)
     {
      if (r.Items == null)
       r.Items = new List<DrawingBaseOptions>();

      DrawingNamedOptions named = ConvertCellBorderEdge(fill.Gradient, relations);
      // Gradient results with a null Name are dropped. Items is created before that test, so a
      // list of only unnamed gradients leaves Items empty but not null.
      if (named != null && named.Name != null)
       r.Items.Add(named);
     }
     else if (fill.Pattern != null)
     {
      if (r.Items == null)
       r.Items = new List<DrawingBaseOptions>();

      // Pattern and Texture results are added without a test. They cannot be null here, because
      // their source was just checked, so the cast sees a real object.
      r.Items.Add((DrawingBaseOptions)ConvertCellParagraph(fill.Pattern, relations));
     }
     else if (fill.Texture != null)
     {
      if (r.Items == null)
       r.Items = new List<DrawingBaseOptions>();

      r.Items.Add((DrawingBaseOptions)ConvertCellField(fill.Texture, relations));
     }
    }
   }

   return r;
  }

  /// <summary>
  /// ItemList wins over SingleItem, and each entry is converted with the shared relations. A lone
  /// SingleItem becomes a one-element list; if SingleItem is null, that element is null and the
  /// list is not empty. Without Styles, Items stays null.
  /// </summary>
  public static Oo.ShapeContainer ConvertTableGrid(DocumentStyles node, Dictionary<string, List<object>> relations)
  {
   if (node == null)
    return null;

   List<ShapeLayers> items;
   if (node.Styles != null)
   {
    if (node.Styles.ItemList != null)
     items = node.Styles.ItemList.Select(r => ConvertCellGroup(r, relations)).ToList();
    else
     items = new List<ShapeLayers>() { ConvertCellGroup(node.Styles.SingleItem, relations) };
   }
   else
   {
    items = null;
   }

   Oo.ShapeContainer container = new Oo.ShapeContainer
   {
    Shape = ConvertTableStyleFlags(node.ShapeProperties),
    Binding = ConvertCellBorders(node.PictureFill, relations),
    Items = items
   };
   return container;
  }

  // CT_ShapeNonVisual
  public static ShapeTextProperties ConvertTableStyleFlags(ShapeProperties4 node)
  {
   // Rotation and the four insets stay nullable through ToNullableInt, and the enums through
   // ParseNullableEnum, so absent attributes stay distinguishable. Only the three flags become
   // plain bools.
   if (node == null)
    return null;

   return new ShapeTextProperties
   {
    Rotation = node.AnchorMeasure?.ToNullableInt(),
    HorizontalOverflow = AutoIo.ValueConversions.ParseNullableEnum<TextOverflowMode>(node.Title),
    VerticalOverflow = AutoIo.ValueConversions.ParseNullableEnum<TextClipMode>(node.Description),
    HorizontalAlignment = AutoIo.ValueConversions.ParseNullableEnum<Oo.TextDirection2>(node.AltText),
    Capitalization = AutoIo.ValueConversions.ParseNullableEnum<TextWrapMode>(node.Caption),
    LeftInset = node.WidthMeasure?.ToNullableInt(),
    TopInset = node.HeightMeasure?.ToNullableInt(),
    RightInset = node.OffsetMeasure?.ToNullableInt(),
    BottomInset = node.RotationMeasure?.ToNullableInt(),
    Rtl = AutoIo.ValueConversions.IsEnabled(node.Label, null),
    Anchor = AutoIo.ValueConversions.ParseNullableEnum<VerticalAnchor2>(node.Tag),
    Italic = AutoIo.ValueConversions.IsEnabled(node.Note, null),
    SmallCaps = AutoIo.ValueConversions.IsEnabled(node.Keywords, "0")
   };
  }

  // CT_NonVisualDrawingShapeProps
  public static DrawingNamedOptions ConvertCellBorderEdge(GrapeCity.Documents.Excel.AutoIo.Drawing.GradientFill node, Dictionary<string, List<object>> relations)
  {
   // Name takes the run's text when Stops has a run, otherwise Stops.Position, and is null without
   // Stops. ConvertCellGroup drops every result whose Name ends up null.
   if (node == null)
    return null;

   return new DrawingNamedOptions
   {
    Options = ConvertCellTextBody(node.Color, relations),
    Name = node.Stops == null ? null : node.Stops.Run == null ? node.Stops.Position : node.Stops.Run.Text
   };
  }

  // CT_NonVisualConnectorProperties
  public static ShapeTextBody ConvertCellParagraph(GrapeCity.Documents.Excel.AutoIo.Drawing.PatternFill node, Dictionary<string, List<object>> relations)
  {
   // Keeps only the colour options, which pass relations through to the text body.
   if (node == null)
    return null;

   return new ShapeTextBody
   {
    Options = ConvertCellTextBody(node.Color, relations),
   };
  }

  // CT_NonVisualPictureProperties
  public static ChartSeriesData ConvertCellField(TextureFill node, Dictionary<string, List<object>> relations)
  {
   // Name follows the same run-then-position rule as ConvertCellBorderEdge, but here a null Name
   // is kept. Both Color and Paint receive relations.
   if (node == null)
    return null;

   return new ChartSeriesData
   {
    Label = node.Name,
    Description = node.Path,
    Options = ConvertCellTextBody(node.Color, relations),
    ChartOptions = ConvertCellProperties(node.Paint, relations),
    Name = node.Stop == null ? null : node.Stop.Run == null ? node.Stop.Position : node.Stop.Run.Text,
   };
  }

  /// <summary>
  /// The ten layers map one to one, and an absent layer stays null. ImageData becomes the style
  /// reference list.
  /// </summary>
  public static Oo.ShapeStyleSet ConvertCellBorders(PictureFill node, Dictionary<string, List<object>> relations)
  {
   if (node == null)
    return null;

   return new Oo.ShapeStyleSet
   {
    Layer1 = ConvertCellProperties(node.Layer1, relations),
    Layer2 = ConvertCellProperties(node.Layer2, relations),
    Layer3 = ConvertCellProperties(node.Layer3, relations),
    Layer4 = ConvertCellProperties(node.Layer4, relations),
    Layer5 = ConvertCellProperties(node.Layer5, relations),
    Layer6 = ConvertCellProperties(node.Layer6, relations),
    Layer7 = ConvertCellProperties(node.Layer7, relations),
    Layer8 = ConvertCellProperties(node.Layer8, relations),
    Layer9 = ConvertCellProperties(node.Layer9, relations),
    Layer10 = ConvertCellProperties(node.Layer10, relations),
    StyleRef = ConvertHyperlinkCollection(node.ImageData),
   };
  }

  // CT_ApplicationNonVisualDrawingProps
  public static ChartElementOptions ConvertCellProperties(GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeInfo node, Dictionary<string, List<object>> relations)
  {
   // Count and Offset stay nullable, while Width, Height and Depth fall back to 0. Detail and
   // Effects receive relations; Effects reaches ConvertTextBodyProperties through ConvertCellFill,
   // so an image here can be registered too.
   if (node == null)
    return null;

   ChartElementOptions options = new ChartElementOptions
   {
    Count = node.RefA?.ToNullableInt(),
    Width = node.RefB?.ToNullableInt() ?? 0,
    Height = node.RefC?.ToNullableInt() ?? 0,
    Offset = node.RefD?.ToNullableInt(),
    Kind = AutoIo.ValueConversions.ParseNullableEnum<ParagraphAlignment2>(node.NameText),
    Depth = node.RefE?.ToNullableInt() ?? 0,
    Visible = AutoIo.ValueConversions.IsEnabled(node.IdText, null),
    Enabled = AutoIo.ValueConversions.IsEnabled(node.LabelText, null),
    Mode = AutoIo.ValueConversions.ParseEnum(node.TitleText, FontBaseline.auto),
    Locked = AutoIo.ValueConversions.IsEnabled(node.NoteText, null),
    IsDefault = AutoIo.ValueConversions.IsEnabled(node.CodeText, null),

    Target = ConvertCellTextBody(node.Detail, relations),
    Cap = ConvertCellMerge(node.Transform),
    Size = ConvertTextProperties(node.Format),
    Effects = ConvertCellSpan(node.StyleColor),
    Paint = ConvertCellIndex(node.StyleLine),
    Stroke = ConvertCellCoordinates(node.StyleFill),
    Fill = ConvertCellShadow(node.TextBody),
    Symbol = ConvertCellHyperlink(node.TextLabel),
    Marker = ConvertCellBorderLine(node.Geometry),
    LineSettings = ConvertCellAngle(node.Line),
    Label = ConvertCellDiagonal(node.Fill),
    Caption = ConvertCellFill(node.Effects, relations),
    Primary = ConvertCellMargins(node.ItemA),
    Secondary = ConvertCellMargins(node.ItemB),
    Tertiary = ConvertCellMargins(node.ItemC)
   };

   return options;
  }

  /// <summary>
  /// Pairs the dash measure with the join index.
  /// </summary>
  public static ShapeGeometryInfo ConvertCellMargins(LineStyle2 node)
  {
   if (node == null)
    return null;

   return new ShapeGeometryInfo
   {
    Geometry = ConvertCellMarginValue(node.Dash),
    Index = ConvertCellMarginSize(node.Join)
   };
  }

  /// <summary>
  /// The payload holds the measure, or 0 when it yields no number.
  /// </summary>
  public static ShapeDataHolder ConvertCellMarginValue(DashStyle2 node)
  {
   if (node == null)
    return null;

   return new ShapeDataHolder
   {
    Payload = new OoIntSettingD { Value = node.Measure.ToNullableInt() ?? 0 }
   };
  }

  /// <summary>
  /// The index is the measure, or 0 when it yields no number.
  /// </summary>
  public static ShapeIndex2 ConvertCellMarginSize(JoinStyle node)
  {
   if (node == null)
    return null;

   return new ShapeIndex2
   {
    Index = node.Measure.ToNullableInt() ?? 0
   };
  }

  /// <summary>
  /// The border is the text body's formatting, so its font family may register an image in
  /// relations.
  /// </summary>
  public static ShapeBorder ConvertCellFill(HyperlinkSettings node, Dictionary<string, List<object>> relations)
  {
   if (node == null)
    return null;

   return new ShapeBorder
   {
    Border = ConvertTextBodyProperties(node.Link, relations)
   };
  }

  /// <summary>
  /// Copies the address as the alternative text.
  /// </summary>
  public static ShapeAltText2 ConvertCellDiagonal(HyperlinkTarget node)
  {
   if (node == null)
    return null;

   return new ShapeAltText2
   {
    AlternativeText = node.Address
   };
  }

  /// <summary>
  /// LineStyle parses Name with alphaLcParenBoth as ParseEnum's default, and Weight takes the
  /// measure or 0.
  /// </summary>
  public static ShapeLine2 ConvertCellAngle(ReflectionSettings node)
  {
   if (node == null)
    return null;

   return new ShapeLine2
   {
    LineStyle = AutoIo.ValueConversions.ParseEnum(node.Name, AutoNumberScheme.alphaLcParenBoth),
    Weight = node.Measure.ToNullableInt() ?? 0
   };
  }

  /// <summary>
  /// Records presence only.
  /// </summary>
  public static ShapeShadow ConvertCellBorderLine(ReflectionEffect node)
  {
   if (node == null)
    return null;

   return new ShapeShadow();
  }

  /// <summary>
  /// Records presence only.
  /// </summary>
  public static ShapeMargins ConvertCellShadow(GlowEffect node)
  {
   if (node == null)
    return null;

   return new ShapeMargins();
  }

  /// <summary>
  /// Number is assigned only when the measure yields a value. Otherwise it keeps whatever the
  /// FlaggedIntValue constructor sets.
  /// </summary>
  public static FlaggedIntValue ConvertCellCoordinates(ShadowOffset node)
  {
   if (node == null)
    return null;

   FlaggedIntValue value = new FlaggedIntValue();
   var number = node.Measure.ToNullableInt();
   if (number != null)
    value.Number = number.Value;

   return value;
  }

  /// <summary>
  /// For string input, Convert.ToInt32 turns a null Text into 0 and throws FormatException or
  /// OverflowException for text that is not a whole number within int's range.
  /// </summary>
  public static FlaggedEvfValue ConvertCellIndex(ShadowText node)
  {
   if (node == null)
    return null;

   return new FlaggedEvfValue
   {
    Value = new OoIntSettingD
    {
     Value = System.Convert.ToInt32(node.Text)
    }
   };
  }

  /// <summary>
  /// Records presence only.
  /// </summary>
  public static ShapeEffectOptions2 ConvertCellSpan(ShadowEffect node)
  {
   if (node == null)
    return null;

   return new ShapeEffectOptions2();
  }

  /// <summary>
  /// Records presence only.
  /// </summary>
  public static ShapeOutlineOptions ConvertCellMerge(ArrowHead node)
  {
   if (node == null)
    return null;

   return new ShapeOutlineOptions();
  }

  /// <summary>
  /// Locked, Hidden, Transform and Crop each come with a Set flag that records whether the source
  /// attribute was present. An explicit false or a default enum can therefore be told apart from a
  /// missing attribute. Hyperlink is the only branch handed relations.
  /// </summary>
  public static DrawingObjectOptions ConvertCellTextBody(ShapeDetails node, Dictionary<string, List<object>> relations)
  {
   if (node == null)
    return null;

   return new DrawingObjectOptions
   {
    Title = node.Title,
    Description = node.Code,
    ZOrder = AutoIo.IntegerValue.ToIntOrZero(node.Anchor),
    Locked = AutoIo.ValueConversions.IsEnabled(node.Caption, null),
    LockedSet = node.Caption != null,
    Hidden = AutoIo.ValueConversions.IsEnabled(node.Alias, null),
    HiddenSet = node.Alias != null,
    Transform = AutoIo.ValueConversions.ParseEnum(node.Tag, UnderlineStyle.none),
    TransformSet = node.Tag != null,
    Crop = AutoIo.ValueConversions.ParseEnum(node.Source, StrikeStyle.noStrike),
    CropSet = node.Source != null,
    Data = ConvertColorValue(node.Format),
    ParentLink = ConvertShapeTextBody(node.Layout),
    PrimaryImage = ConvertCellHyperlink(node.Label),
    SecondaryImage = ConvertCellHyperlink(node.Subtitle),
    TertiaryImage = ConvertCellHyperlink(node.Footer),
    QuaternaryImage = ConvertCellHyperlink(node.Remark),
    Placement = ConvertHyperlinkCollection(node.OptionSet),
    FillFormat = ConvertEmptyCoordinate(node.Paragraph),
    LineFormat = ConvertTextStyle(node.TextFormat),
    EffectFormat = ConvertPathShape(node.Bullet),
    Format = ConvertParagraphProperties(node.Hyperlink, relations),
    TextFormat = ConvertTextHighlight(node.Comment),
    TextBodyFormat = ConvertTextEffect(node.Revision)
   };
  }

  /// <summary>
  /// Copies the label text as the image name.
  /// </summary>
  public static ShapeImageData ConvertCellHyperlink(LabelText2 node)
  {
   if (node == null)
    return null;

   return new ShapeImageData
   {
    ImageName = node.Text
   };
  }

  /// <summary>
  /// Caption starts as the node's Id; WriteTo replaces it with the relationship target when this
  /// object was registered under a matching name. Wrap passes "1" as IsEnabled's second argument,
  /// while AutoFit and Locked pass "0".
  /// </summary>
  public static TextBodyProperties ConvertHyperlinkTarget(NamedItem node)
  {
   if (node == null)
    return null;

   return new TextBodyProperties
   {
    Name = node.Name,
    Caption = node.Id,
    Description = node.Kind,
    Hint = node.Key,
    Tooltip = node.Value,
    Wrap = AutoIo.ValueConversions.IsEnabled(node.Label, "1"),
    AutoFit = AutoIo.ValueConversions.IsEnabled(node.Description, "0"),
    Locked = AutoIo.ValueConversions.IsEnabled(node.Note, "0"),
    TextSettings = ConvertHyperlinkDescriptor(node.Pair),
    ItemList = ConvertHyperlinkCollection(node.Group)
   };
  }

  /// <summary>
  /// Each corner's anchor defaults to 0 when missing. Column and row indexes are narrowed with
  /// Convert.ToInt32, which throws OverflowException beyond int's range, while the offsets stay
  /// long. A quad whose first two corners hold 5 and 190500 and whose last two are missing gives
  /// column 5, offset 190500, row 0 and offset 0.
  /// </summary>
  public static AnchorMarker ConvertHyperlinkRange(AnchorQuad node)
  {
   if (node == null)
    return null;

   return new AnchorMarker
   {
    ColIndex = Convert.ToInt32(node.CornerA?.Anchor?.ToNullableLong() ?? 0),
    ColOffset = node.CornerB?.Anchor?.ToNullableLong() ?? 0,
    RowIndex = Convert.ToInt32(node.CornerC?.Anchor?.ToNullableLong() ?? 0),
    RowOffset = node.CornerD?.Anchor?.ToNullableLong() ?? 0
   };
  }

  /// <summary>
  /// Copies the two labels across as text and alternative text.
  /// </summary>
  public static TextSettings ConvertHyperlinkDescriptor(LabelPair node)
  {
   if (node == null)
    return null;

   return new TextSettings
   {
    Text = node.First,
    AltText = node.Second
   };
  }

  // CT_GraphicalObject
  public static OoModelBase ConvertHyperlinkAction(OptionItem node)
  {
   // Returns null for a missing node or for one with none of Name, Detail and Value. Value takes
   // priority and yields a transform model, Detail yields a text model, and a Name alone yields a
   // plain model. Name is the ClassId in every case.
   if (node == null || node.Name == null && node.Detail == null && node.Value == null)
    return null;

   if (node.Value != null)
   {
    var nameInfo = new ShapeNameInfo();
    nameInfo.Name = node.Value.Text;
    return new OoTransformModel
    {
     ClassId = node.Name,
     Transform = nameInfo
    };
   }

   if (node.Detail != null)
   {
    return new OoTextModel
    {
     ClassId = node.Name,
     Text = node.Detail.Text
    };
   }
   return new OoModelBase
   {
    ClassId = node.Name
   };
  }

  /// <summary>
  /// The list comes from List.Items when present, or otherwise from List.Current wrapped in a
  /// one-element list. A missing List gives null.
  /// </summary>
  public static ShapeItemList ConvertHyperlinkCollection(OptionGroup node)
  {
   if (node == null) return null;
   var items = node.List != null ? node.List.Items != null ? node.List.Items.Select(r => ConvertHyperlinkAction(r)).ToList() : new List<OoModelBase>() { ConvertHyperlinkAction(node.List.Current) } : null;

   if (items == null)
    return null;

   // Null results are removed walking backwards, so the indices still to be visited do not shift.
   // With three items where the middle one converts to null, the loop removes index 1 and keeps
   // two.
   for (int i = items.Count - 1; i >= 0; i--)
    if (items[i] == null)
     items.RemoveAt(i);

   // An empty list after filtering gives null, so a built ShapeItemList never holds nulls and is
   // never empty.
   if (items.Count == 0)
    return null;
   return new ShapeItemList
   {
    Items = items
   };
  }

  /// <summary>
  /// Copies one extension flag set onto the anchor. extraPayload takes FlagSet.Count when present,
  /// otherwise FlagSet.Flag. The four boolean overrides change only when their flag is present.
  /// </summary>
  private static void ApplyExtensionFlags(AnchoredShape shape, ExtensionFlags flags)
  {
   if (flags == null)
    return;

   if (flags.FlagSet != null && flags.FlagSet.Count != null)
    shape.extraPayload = flags.FlagSet.Count;
   else if (flags.FlagSet != null && flags.FlagSet.Flag != null)
    shape.extraPayload = flags.FlagSet.Flag;

   if (flags.FlagB != null)
    shape.selectable = flags.FlagB.Value;
   if (flags.FlagC != null)
    shape.printable = flags.FlagC.Value;

   // payload is replaced even when Extras is null, so a later set without extras clears what an
   // earlier set wrote.
   shape.payload = flags.Extras;

   if (flags.FlagA != null)
    shape.lockedOverride = flags.FlagA.Value;
   if (flags.FlagD != null)
    shape.visibleOverride = flags.FlagD.Value;
  }

  /// <summary>
  /// A null value returns clr directly; other text goes to ParseEnum with clr as its default.
  /// </summary>
  internal static ColorMode ParseBlendMode(string value)
  {
   return value == null ? ColorMode.clr : AutoIo.ValueConversions.ParseEnum(value, ColorMode.clr);
  }

  /// <summary>
  /// Converts the two axis lists, the effects, the data labels and the label style. Entries is null
  /// when SeriesList is absent; otherwise it is built from SeriesList.Series through
  /// ConvertAxisLabel.
  /// </summary>
  internal static ChartModel ConvertRangeAnchor(ChartElementData node)
  {
   if (node == null)
    return null;

   return new ChartModel
   {
    Items = ConvertPointCollection(node.PrimaryAxis),
    SecondaryItems = ConvertPointCollection(node.SecondaryAxis),
    PlotDetails = ConvertSeriesCollection(node.Effects),
    LegendDetails = ConvertAxisNode(node.DataLabels),
    TitleText = ConvertAxisTitle(node.LabelStyle),
    Entries = node.SeriesList == null ? null :
     AutoIo.ValueConversions.SelectList<GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry, ChartSeriesEntry>(node.SeriesList.Series, ConvertAxisLabel)
   };
  }

  /// <summary>
  /// Only the first child is converted; further children are ignored, and an empty or missing list
  /// gives null. Together with ConvertChartGroup, this recurses through nested Fill, Format and
  /// TextBody containers as deep as the input nests them.
  /// </summary>
  internal static ShapeObject ConvertChartContainer(Io.ShapeGroup node)
  {
   if (node == null)
    return null;

   if (node.Children != null && node.Children.Count > 0)
    return ConvertChartGroup(node.Children[0]);

   return null;
  }

  /// <summary>
  /// Maps eight chart parts, each through its own internal converter.
  /// </summary>
  internal static Oo.ChartStyle ConvertChartArea(ChartFormat2 node)
  {
   if (node == null)
    return null;

   return new Oo.ChartStyle
   {
    Title = ConvertAxisOrientation(node.Format),
    PlotArea = ConvertDataLabels(node.Data),
    Legend = ConvertNumberFormat(node.Options),
    Axis = ConvertDataPoint(node.Axis),
    Series = ConvertTickProperties(node.Grid),
    DataLabels = ConvertDataSeries(node.Legend),
    Gridlines = ConvertMinorTicks(node.Marker),
    Markers = ConvertBaselineOffset(node.Title)
   };
  }

  /// <summary>
  /// Outline, TextStyle, Shadow and Layout become the display, label, trend and option-list parts.
  /// </summary>
  internal static ChartSeriesOptions2 ConvertChartLayout(ElementFormat node)
  {
   if (node == null) return null;

   return new ChartSeriesOptions2
   {
    Display = ConvertErrorBars(node.Outline),
    Labels = ConvertTrendline(node.TextStyle),
    Trend = ConvertDropLines(node.Shadow),
    Color = ConvertHyperlinkList(node.Layout)
   };
  }

  /// <summary>
  /// Matte parses Name with warmMatte as the default. The two offsets come from Series and
  /// Secondary. Angle is filled after construction from Right, or 0 when Right is absent.
  /// </summary>
  internal static ShapeEffectOptions ConvertLegend(PlotArea node)
  {
   if (node == null)
    return null;

   var r = new ShapeEffectOptions
   {
    Matte = ParseBackgroundStyle(node.Name),
    Offset = ConvertSurface(node.Series),
    SecondaryOffset = ConvertSurface(node.Secondary),
    Start = ConvertChartTextProperties(node.Primary),
    End = ConvertChartTextProperties(node.Labels),
    Color = ConvertHyperlinkList(node.Layout)
   };

   r.Angle = node.Right?.ToNullableLong() ?? 0;

   return r;
  }

  /// <summary>
  /// Same result as ConvertPointList, but built through ValueConversions.SelectList.
  /// </summary>
  internal static NameValueList ConvertPointCollection(GrapeCity.Documents.Excel.AutoIo.Drawing.EntryList node)
  {
   if (node == null)
    return null;

   return new NameValueList
   {
    Items = AutoIo.ValueConversions.SelectList<Oo.NameValuePair, ValueTag>(node.Entries, ConvertPoint)
   };
  }

  /// <summary>
  /// Glow and Shadow each become single-entry style lists through ValueConversions.ToList.
  /// </summary>
  internal static StyleList ConvertSeriesCollection(EffectWrapper node)
  {
   if (node == null)
    return null;

   return new StyleList
   {
    ParagraphStyles = AutoIo.ValueConversions.ToList(ConvertSeriesBlock(node.Glow)),
    TextStyles = AutoIo.ValueConversions.ToList(ConvertSeriesPoint(node.Shadow))
   };
  }

  /// <summary>
  /// Each data label becomes a linked style through ValueConversions.SelectList.
  /// </summary>
  internal static StyleSet ConvertAxisNode(DataLabelList node)
  {
   if (node == null)
    return null;

   return new StyleSet
   {
    LinkedStyles = AutoIo.ValueConversions.SelectList<LinkedStyle, DataLabel>(node.Labels, ConvertAxisItem)
   };
  }

  /// <summary>
  /// Name is the label text through ToStringOrNull, and the link is converted from Point.
  /// </summary>
  internal static LinkedStyle ConvertAxisItem(DataLabel node)
  {
   if (node == null)
    return null;

   return new LinkedStyle
   {
    Name = AutoIo.ValueConversions.ToStringOrNull(node.Text),
    Link = ConvertAxisRange(node.Point)
   };
  }

  /// <summary>
  /// The X and Y values become the address and display text through ToStringOrNull.
  /// </summary>
  internal static LinkTarget ConvertAxisRange(DataPoint2 node)
  {
   if (node == null)
    return null;

   return new LinkTarget
   {
    Address = AutoIo.ValueConversions.ToStringOrNull(node.XValue),
    DisplayText = AutoIo.ValueConversions.ToStringOrNull(node.YValue)
   };
  }

  /// <summary>
  /// The four fields become strings through ToString when present and stay null otherwise.
  /// </summary>
  internal static Oo.FontSettings ConvertAxisTitle(LabelData node)
  {
   if (node == null)
    return null;

   return new Oo.FontSettings
   {
    Style = node.Padding?.ToString(),
    Family = node.Font?.ToString(),
    Color = node.Border?.ToString(),
    Size = node.Background?.ToString()
   };
  }

  /// <summary>
  /// IsVisible and IsLocked are true when their attribute is absent and otherwise follow
  /// IsTrueValue. Kind passes Font through ParseTickMark.
  /// </summary>
  internal static GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry ConvertAxisLabel(ChartSeriesEntry node)
  {
   if (node == null)
    return null;

   return new GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry
   {
    Offset = node.Color.ToNullableLong().Value,
    Length = node.Background.ToNullableLong().Value,
    Kind = ParseTickMark(node.Font),
    IsVisible = node.Language == null || AutoIo.ValueConversions.IsTrueValue(node.Language),
    IsLocked = node.Alignment == null || AutoIo.ValueConversions.IsTrueValue(node.Alignment),
   };
  }

  /// <summary>
  /// Transform3D passes Name through ParseAxisPosition, and the six formats come from their own
  /// converters.
  /// </summary>
  internal static Oo.ShapeEffects ConvertDataLabels(ValueAxisFormat node)
  {
   if (node == null)
    return null;

   return new Oo.ShapeEffects
   {
    Transform3D = ParseAxisPosition(node.Name),
    FillFormat = ConvertEmptyGeometry(node.Data),
    LineFormat = ConvertChartFontProperties(node.Categories),
    ReflectionFormat = ConvertChartFillStyle(node.Markers),
    ShadowFormat = ConvertTitleDefinition(node.Interval),
    GlowFormat = ConvertChartHeader(node.Offset),
    SoftEdgeFormat = ConvertChartEmptyFill(node.Orientation)
   };
  }

  /// <summary>
  /// Width, Depth and Height are filled after construction from LineColor, ShadowColor and
  /// FillColor, each falling back to 0.
  /// </summary>
  internal static ChartSeriesFormat ConvertDataPoint(ShapeFormat5 node)
  {
   if (node == null)
    return null;

   ChartSeriesFormat format = new ChartSeriesFormat
   {
    Fill = ConvertLineProperties(node.Position),
    Line = ConvertFillProperties(node.Size),
    Glow = ConvertChartElement(node.Rotation),
    Shadow = ConvertLineEnds(node.Flip),
    Effects = ConvertLineCaps(node.Anchor),
    Reflection = ConvertLineJoin(node.Margin)
   };

   format.Width = node.LineColor.ToNullableLong() ?? 0;
   format.Depth = node.ShadowColor?.ToNullableInt() ?? 0;
   format.Height = node.FillColor?.ToNullableLong() ?? 0;

   return format;
  }

  /// <summary>
  /// Layout passes Caption through ParseShadowPreset. Position and Offset come from Spacing and
  /// Padding, each falling back to 0.
  /// </summary>
  internal static ChartLegendOptions2 ConvertDataSeries(TextBodyWrapper2 node)
  {
   if (node == null)
    return null;

   ChartLegendOptions2 options = new ChartLegendOptions2
   {
    Layout = ParseShadowPreset(node.Caption),
    Fill = ConvertLineProperties(node.Layout),
    Line = ConvertFillProperties(node.Transform),
    Glow = ConvertChartElement(node.Connector),
    Shadow = ConvertLineEnds(node.Anchor),
    Effects = ConvertLineCaps(node.Guide),
    Reflection = ConvertLineJoin(node.Hyperlink),
    Position = node.Spacing.ToNullableInt() ?? 0,
    Offset = node.Padding.ToNullableLong() ?? 0
   };

   return options;
  }

  /// <summary>
  /// ErrorBars passes Name through ParseObliqueMode. Count and Limits are filled after
  /// construction, Limits through ConvertColorValue, so it is never null.
  /// </summary>
  internal static ChartDisplayOptions ConvertErrorBars(StrokeStyle node)
  {
   if (node == null)
    return null;

   var r = new ChartDisplayOptions()
   {
    ErrorBars = ParseObliqueMode(node.Name),
    LabelFormat = ConvertPresetCamera(node.Effects)
   };
   r.Count = node.Brush?.ToNullableInt() ?? 0;
   r.Limits = ConvertColorValue(node.Pen);
   return r;
  }

  /// <summary>
  /// Label and Marker come from the text and font parse helpers; Format comes from the three-part
  /// camera values.
  /// </summary>
  internal static ChartLabelOptions ConvertTrendline(TextStyle4 node)
  {
   if (node == null)
    return null;

   return new ChartLabelOptions
   {
    Label = ParseBevelPreset(node.Text),
    Marker = ParseLightRig(node.Font),
    Format = ConvertPresetCamera(node.Effects)
   };
  }

  /// <summary>
  /// Corners becomes the axis triple, Inner and Outer become rotations, and Frame becomes the
  /// option list.
  /// </summary>
  internal static ChartTrendOptions ConvertDropLines(ShadowFormat node)
  {
   if (node == null)
    return null;

   return new ChartTrendOptions
   {
    Axis = ConvertLightRigRotation(node.Corners),
    Marker = ConvertRotation(node.Inner),
    Secondary = ConvertRotation(node.Outer),
    Color = ConvertHyperlinkList(node.Frame)
   };
  }

  /// <summary>
  /// A pass-through, so the chart converters share ConvertHyperlinkCollection's null filtering and
  /// empty-list handling.
  /// </summary>
  internal static ShapeItemList ConvertHyperlinkList(OptionGroup node)
  {
   if (node == null)
    return null;

   return ConvertHyperlinkCollection(node);
  }

  /// <summary>
  /// A null value returns warmMatte directly; other text goes to ParseEnum with warmMatte as its
  /// default.
  /// </summary>
  internal static MaterialPreset ParseBackgroundStyle(string value)
  {
   return value == null ? MaterialPreset.warmMatte : AutoIo.ValueConversions.ParseEnum(value, MaterialPreset.warmMatte);
  }

  /// <summary>
  /// ShapeType passes Label through ParseMarkerShape; Vertical and Horizontal come from End and
  /// Start, or 0.
  /// </summary>
  internal static ShapeOffset ConvertSurface(Segment node)
  {
   if (node == null)
    return null;

   return new ShapeOffset
   {
    ShapeType = ParseMarkerShape(node.Label),
    Vertical = node.End.ToNullableLong() ?? 0,
    Horizontal = node.Start.ToNullableLong() ?? 0
   };
  }

  /// <summary>
  /// Same mapping as ConvertTextProperties, except that Glow goes through ConvertChartElement.
  /// </summary>
  internal static Oo.ShapeProperties ConvertChartTextProperties(PartFormats node)
  {
   if (node == null)
    return null;

   return new Oo.ShapeProperties
   {
    Fill = ConvertLineProperties(node.Border),
    Line = ConvertFillProperties(node.Shadow),
    Shadow = ConvertChartElement(node.Glow),
    Glow = ConvertLineEnds(node.Reflection),
    SoftEdge = ConvertLineCaps(node.Bevel),
    ThreeD = ConvertLineJoin(node.ThreeD)
   };
  }

  /// <summary>
  /// A null value returns Normal2 directly; other text goes to ParseEnum with Normal2 as its
  /// default.
  /// </summary>
  internal static ColorModification ParseTickMark(string value)
  {
   return value == null ? ColorModification.Normal2 : AutoIo.ValueConversions.ParseEnum(value, ColorModification.Normal2);
  }

  /// <summary>
  /// A null value returns over directly; other text goes to ParseEnum with over as its default.
  /// </summary>
  internal static BlendMode ParseAxisPosition(string value)
  {
   return value == null ? BlendMode.over : AutoIo.ValueConversions.ParseEnum(value, BlendMode.over);
  }

  /// <summary>
  /// Records presence only, like ConvertEmptyCoordinate.
  /// </summary>
  internal static ChartPlotArea ConvertEmptyGeometry(EmptyMarker node)
  {
   if (node == null)
    return null;

   return new ChartPlotArea();
  }

  /// <summary>
  /// Same mapping as ConvertTextStyle, except that Shadow goes through ConvertChartElement.
  /// </summary>
  internal static ChartFloor ConvertChartFontProperties(PartFormats node)
  {
   if (node == null)
    return null;

   return new ChartFloor
   {
    Fill = ConvertLineProperties(node.Border),
    Line = ConvertFillProperties(node.Shadow),
    Shadow = ConvertChartElement(node.Glow),
    Glow = ConvertLineEnds(node.Reflection),
    SoftEdge = ConvertLineCaps(node.Bevel),
    ThreeD = ConvertLineJoin(node.ThreeD)
   };
  }

  /// <summary>
  /// Chart-side twin of ConvertTextHighlight: Scale goes through ParseTextureMode and the sides
  /// through ConvertChartTextProperties.
  /// </summary>
  internal static ChartAxisLink ConvertChartFillStyle(SidePair node)
  {
   if (node == null)
    return null;

   return new ChartAxisLink
   {
    Scale = ParseTextureMode(node.Name),
    Primary = ConvertChartTextProperties(node.Left),
    Secondary = ConvertChartTextProperties(node.Right)
   };
  }

  /// <summary>
  /// Records presence only.
  /// </summary>
  internal static ChartScatterElement ConvertChartEmptyFill(PlaceholderMarker node)
  {
   if (node == null)
    return null;

   return new ChartScatterElement();
  }

  /// <summary>
  /// A null value returns b directly; other text goes to ParseEnum with b as its default.
  /// </summary>
  internal static Alignment ParseVerticalAlignment(string value)
  {
   return value == null ? Alignment.b : AutoIo.ValueConversions.ParseEnum(value, Alignment.b);
  }

  /// <summary>
  /// A null value returns shdw1 directly; other text goes to ParseEnum with shdw1 as its default.
  /// </summary>
  internal static ShadowPreset ParseShadowPreset(string value)
  {
   return value == null ? ShadowPreset.shdw1 : AutoIo.ValueConversions.ParseEnum(value, ShadowPreset.shdw1);
  }

  /// <summary>
  /// A null value returns legacyObliqueTopLeft directly; other text goes to ParseEnum with the same
  /// default.
  /// </summary>
  internal static CameraPreset ParseObliqueMode(string value)
  {
   return value == null ? CameraPreset.legacyObliqueTopLeft : AutoIo.ValueConversions.ParseEnum(value, CameraPreset.legacyObliqueTopLeft);
  }

  /// <summary>
  /// Each of the three parts falls back to 0 when it yields no number.
  /// </summary>
  internal static IntTriple ConvertPresetCamera(ThreeColorScheme node)
  {
   if (node == null)
    return null;

   return new IntTriple
   {
    Primary = node.Primary.ToNullableInt() ?? 0,
    Secondary = node.Secondary.ToNullableInt() ?? 0,
    Tertiary = node.Tertiary.ToNullableInt() ?? 0,
   };
  }

  /// <summary>
  /// A null value returns legacyFlat1 directly; other text goes to ParseEnum with legacyFlat1 as
  /// its default.
  /// </summary>
  internal static LightingPreset ParseBevelPreset(string value)
  {
   return value == null ? LightingPreset.legacyFlat1 : AutoIo.ValueConversions.ParseEnum(value, LightingPreset.legacyFlat1);
  }

  /// <summary>
  /// A null value returns tl directly; other text goes to ParseEnum with tl as its default.
  /// </summary>
  internal static LightRigDirection ParseLightRig(string value)
  {
   return value == null ? LightRigDirection.tl : AutoIo.ValueConversions.ParseEnum(value, LightRigDirection.tl);
  }

  /// <summary>
  /// Top, Bottom and Side become the three parts, each 0 when missing.
  /// </summary>
  internal static LongTriple ConvertLightRigRotation(CornerRadii node)
  {
   if (node == null)
    return null;

   return new LongTriple
   {
    Primary = node.Top.ToNullableInt() ?? 0,
    Secondary = node.Bottom.ToNullableInt() ?? 0,
    Tertiary = node.Side.ToNullableInt() ?? 0,
   };
  }

  /// <summary>
  /// Left, Top and Right become the three parts, each 0 when missing; Bottom is not read.
  /// </summary>
  internal static LongTriple2 ConvertRotation(Io.Padding node)
  {
   if (node == null)
    return null;

   LongTriple2 triple = new LongTriple2
   {
    Primary = node.Left.ToNullableLong() ?? 0,
    Secondary = node.Top.ToNullableLong() ?? 0,
    Tertiary = node.Right.ToNullableLong() ?? 0
   };
   return triple;
  }

  /// <summary>
  /// A null value returns circle directly; other text goes to ParseEnum with circle as its default.
  /// </summary>
  internal static BevelPreset ParseMarkerShape(string value)
  {
   return value == null ? BevelPreset.circle : AutoIo.ValueConversions.ParseEnum(value, BevelPreset.circle);
  }

  /// <summary>
  /// A null value returns pct5 directly; other text goes to ParseEnum with pct5 as its default.
  /// </summary>
  internal static GrapeCity.Documents.Excel.Drawing.OOModels.PatternFillStyle ParseTextureMode(string value)
  {
   return value == null ? GrapeCity.Documents.Excel.Drawing.OOModels.PatternFillStyle.pct5 : AutoIo.ValueConversions.ParseEnum(value, GrapeCity.Documents.Excel.Drawing.OOModels.PatternFillStyle.pct5);
  }

  /// <summary>
  /// A null value returns none directly; other text goes to ParseEnum with none as its default.
  /// </summary>
  internal static DragAxis ParseNoneStyle(string value)
  {
   return value == null ? DragAxis.none : AutoIo.ValueConversions.ParseEnum(value, DragAxis.none);
  }

  /// <summary>
  /// Same result type as ConvertTextRuns, but built through ValueConversions.SelectList.
  /// </summary>
  internal static TrendlineList ConvertFillListStyle(ValueCollection2 node)
  {
   if (node == null)
    return null;

   return new TrendlineList
   {
    Items = AutoIo.ValueConversions.SelectList<ChartTrendline, GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint>(node.Items, ConvertTextRun)
   };
  }

  /// <summary>
  /// Same mapping as ConvertTextInsets, so all four edges are non-null.
  /// </summary>
  internal static EdgeValues ConvertInsets(FormatOptions node)
  {
   if (node == null)
    return null;

   return new EdgeValues
   {
    Left = ConvertColorValue(node.Body),
    Top = ConvertColorValue(node.Outline),
    Right = ConvertColorValue(node.Effects),
    Bottom = ConvertColorValue(node.Background)
   };
  }

  /// <summary>
  /// Size is the colour measure or 0. Weight is assigned only when Text is present, so otherwise it
  /// keeps LineFormatState's default.
  /// </summary>
  internal static LineFormatState ConvertLineWidth(ContentBlock node)
  {
   if (node == null)
    return null;

   LineFormatState state = new LineFormatState
   {
    Size = node.Color.ToNullableInt() ?? 0
   };
   if (node.Text != null)
    state.Weight = AutoIo.ValueConversions.IsTrueValue(node.Text);

   return state;
  }

  /// <summary>
  /// Outline comes from ParseFlowAxis, and Brush holds the four insets from Options.
  /// </summary>
  internal static DataLabelFormat ConvertEffectReference(Io.ImageData node)
  {
   if (node == null)
    return null;

   return new DataLabelFormat
   {
    Outline = ParseFlowAxis(node.Source),
    Brush = ConvertInsets(node.Options)
   };
  }

  /// <summary>
  /// Chart-side twin of ConvertTextBodyProperties without a relations dictionary. It sets no Text
  /// or Image, so nothing it builds is ever registered, and Border only records that Spacing
  /// existed.
  /// </summary>
  internal static ChartFormatting ConvertShapeProperties(Io.FontSettings node)
  {
   if (node == null)
    return null;

   return new ChartFormatting
   {
    Kind = ParseHyperlinkKind(node.StyleName),
    ErrorBar = ConvertBulletTypeface(node.Size),
    Border = ConvertSmartArt(node.Spacing),
    Options = ConvertEmptyBulletFont(node.Decoration),
    Padding = ConvertColorBand(node.Emphasis),
    Font = ConvertHyperlinkList(node.Theme),
    Marker = ConvertEmptyBulletSpacing(node.Kerning)
   };
  }

  /// <summary>
  /// Only Alignment and Anchor are set, from Name and Description through the chart parse helpers.
  /// </summary>
  internal static ChartSeriesLayout ConvertCharacterStyle(ShapeProperties2 node)
  {
   if (node == null)
    return null;

   return new ChartSeriesLayout
   {
    Alignment = ParseNoneStyle(node.Name),
    Anchor = ParseVerticalAlignment(node.Description)
   };
  }

  /// <summary>
  /// Keeps only the insets from Options.
  /// </summary>
  internal static PlotAreaOptions ConvertCharacterTrack(GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutOptions node)
  {
   if (node == null)
    return null;

   return new PlotAreaOptions
   {
    Fill = ConvertInsets(node.Options)
   };
  }

  internal static SystemColor ParseStrokeCap(string value)
  {
   if (value == null)
    return SystemColor.scrollBar;

   return SystemColor.scrollBar;
  }

  internal static ColorSchemeKind ParseScrollBarKind(string value)
  {
   if (value == null)
    return ColorSchemeKind.bg1;

   return ColorSchemeKind.bg1;
  }

  internal static ImageClipShape ParseFlowAxis(string value)
  {
   if (value == null)
    return ImageClipShape.shape;

   return ImageClipShape.shape;
  }

  internal static GrapeCity.Documents.Excel.Drawing.OOModels.PrintQuality2 ParseHyperlinkKind(string value)
  {
   if (value == null)
    return GrapeCity.Documents.Excel.Drawing.OOModels.PrintQuality2.none;

   return GrapeCity.Documents.Excel.Drawing.OOModels.PrintQuality2.email;
  }

  /// <summary>
  /// Records presence only; the spacing content is not read.
  /// </summary>
  internal static Oo.ShapeFormat ConvertSmartArt(SpacingInfo node)
  {
   if (node == null)
    return null;

   return new Oo.ShapeFormat();
  }

  /// <summary>
  /// Records presence only.
  /// </summary>
  internal static PlaceholderOptions ConvertEmptyBulletFont(DecorationMarker node)
  {
   if (node == null)
    return null;

   return new PlaceholderOptions();
  }

  /// <summary>
  /// Records presence only; compare ConvertBulletSpacing, which keeps the value.
  /// </summary>
  internal static ShapeRenderOptions ConvertEmptyBulletSpacing(KerningInfo node)
  {
   if (node == null)
    return null;

   return new ShapeRenderOptions();
  }

  /// <summary>
  /// Each part of the container maps to one ShapeObject field through a dedicated converter. Parent
  /// recurses through ConvertChartContainer. Group and SmartArt also reach it, through
  /// ConvertSeriesSettings and ConvertStructureProperties. FontStyle reuses ConvertFirstTextStyle,
  /// so only the first DataPoints entry is kept.
  /// </summary>
  internal static ShapeObject ConvertChartGroup(Io.ShapeContainer node)
  {
   if (node == null)
    return null;

   ShapeObject shape = new ShapeObject
   {
    Parent = ConvertChartContainer(node.Fill),
    Text = ConvertRestriction(node.Title),
    Style = ConvertMarkerColor(node.Axis),
    FillFormat = ConvertEmptyPlotProperties(node.Legend),
    LineFormat = ConvertEmptyTitle(node.Plot),
    ShadowFormat = ConvertTextLine(node.Series),
    Group = ConvertSeriesSettings(node.Format),
    Picture = ConvertOffset(node.Border),
    Chart = ConvertScaleFactor(node.Marker),
    Table = ConvertRotationAngle(node.Label),
    Comment = ConvertBulletTypeface(node.Gridlines),
    SmartArt = ConvertStructureProperties(node.TextBody),
    Hyperlink = ConvertAxisOrientation(node.ErrorBars),
    MarkerStyle = ConvertGlossyFill(node.Trendline),
    BorderStyle = ConvertDataTable(node.DataPoint),
    FontStyle = ConvertFirstTextStyle(node.DataPoints),
    ShapeStyle = ConvertSpreadsheetText(node.SeriesData),
    ShapeEffects = ConvertDataLabels(node.Ticks),
    TextStyle = ConvertNumberFormat(node.DataLabels),
    ParagraphStyle = ConvertEmptyBulletFont(node.ChartArea),
    ListStyle = ConvertFontScale(node.Layout),
    LayoutStyle = ConvertDataPoint(node.Shape),
    AnchorStyle = ConvertColorBand(node.View),
    WidthStyle = ConvertTickProperties(node.Sheet),
    HeightStyle = ConvertDataSeries(node.Workbook),
    PositionStyle = ConvertMinorTicks(node.Comment),
    ExtensionStyle = ConvertTimeMarkers(node.Hyperlink),
    ExtensionData = ConvertBaselineOffset(node.Image),
    ExtensionList = ConvertLabelOffset(node.Connector),
    Extension = ConvertSlideSettings(node.Group)
   };

   return shape;
  }

  /// <summary>
  /// Records presence only.
  /// </summary>
  internal static ShapeSnapshot ConvertEmptyPlotProperties(LegendFormat node)
  {
   if (node == null)
    return null;

   return new ShapeSnapshot();
  }

  /// <summary>
  /// Records presence only.
  /// </summary>
  internal static ShapeBookmark ConvertEmptyTitle(PlotFormat node)
  {
   if (node == null)
    return null;

   return new ShapeBookmark();
  }

  /// <summary>
  /// Same part pairing as ConvertChartTextProperties, but into ShapeEffectSet, whose slots are
  /// named Effect and Reflection.
  /// </summary>
  internal static ShapeEffectSet ConvertTextLine(PartFormats node)
  {
   if (node == null)
    return null;
   return new ShapeEffectSet
   {
    Fill = ConvertLineProperties(node.Border),
    Line = ConvertFillProperties(node.Shadow),
    Shadow = ConvertChartElement(node.Glow),
    Glow = ConvertLineEnds(node.Reflection),
    Effect = ConvertLineCaps(node.Bevel),
    Reflection = ConvertLineJoin(node.ThreeD)
   };
  }

  /// <summary>
  /// Recurses into the nested container through ConvertChartContainer, so only its first child is
  /// kept.
  /// </summary>
  internal static Oo.ShapeGroup ConvertSeriesSettings(FillWrapper node)
  {
   if (node == null)
    return null;
   return new Oo.ShapeGroup
   {
    ShapeObject = ConvertChartContainer(node.Fill)
   };
  }

  /// <summary>
  /// Transform passes Content through ParseAxisPosition, and ShapeObject recurses into Properties.
  /// </summary>
  internal static ShapeReference2 ConvertStructureProperties(TextBodyFormat node)
  {
   if (node == null)
    return null;

   return new ShapeReference2
   {
    Transform = ParseAxisPosition(node.Content),
    ShapeObject = ConvertChartContainer(node.Properties)
   };
  }

  /// <summary>
  /// Same part pairing as the other chart PartFormats converters, into ChartAreaFormat.
  /// </summary>
  internal static ChartAreaFormat ConvertDataTable(PartFormats node)
  {
   if (node == null)
    return null;
   return new ChartAreaFormat
   {
    Fill = ConvertLineProperties(node.Border),
    Line = ConvertFillProperties(node.Shadow),
    Glow = ConvertChartElement(node.Glow),
    Shadow = ConvertLineEnds(node.Reflection),
    Effects = ConvertLineCaps(node.Bevel),
    Reflection = ConvertLineJoin(node.ThreeD)
   };
  }

  /// <summary>
  /// The six formats reuse the chart-side converters for empty geometry, font, title, header, fill
  /// style and empty fill.
  /// </summary>
  internal static ShapeStyle3 ConvertSpreadsheetText(ShapeSettings node)
  {
   if (node == null)
    return null;

   return new ShapeStyle3
   {
    FillFormat = ConvertEmptyGeometry(node.Shapes),
    LineFormat = ConvertChartFontProperties(node.Group),
    ShadowFormat = ConvertTitleDefinition(node.Transform),
    GlowFormat = ConvertChartHeader(node.Drawing),
    ReflectionFormat = ConvertChartFillStyle(node.TextBox),
    SoftEdgeFormat = ConvertChartEmptyFill(node.Layout)
   };
  }

  /// <summary>
  /// Rows, Columns, Min and Max fall back to 0, and Start and End go through ConvertColorValue.
  /// </summary>
  internal static ChartGridOptions ConvertSlideSettings(GroupFormat2 node)
  {
   if (node == null)
    return null;

   return new ChartGridOptions
   {
    Rows = node.Shadow.ToNullableInt() ?? 0,
    Columns = node.Glow.ToNullableInt() ?? 0,
    Start = ConvertColorValue(node.Fill),
    End = ConvertColorValue(node.Line),
    Min = node.Outline.ToNullableInt() ?? 0,
    Max = node.Effects.ToNullableInt() ?? 0
   };
  }

  /// <summary>
  /// Copies the title text.
  /// </summary>
  internal static ShapeText2 ConvertRestriction(TitleText node)
  {
   if (node == null)
    return null;

   return new ShapeText2
   {
    Text = node.Text
   };
  }

  /// <summary>
  /// Limits comes from Style through ConvertColorValue.
  /// </summary>
  internal static ShapeSizeLimit ConvertMarkerColor(AxisFormat node)
  {
   if (node == null)
    return null;

   return new ShapeSizeLimit
   {
    Limits = ConvertColorValue(node.Style)
   };
  }

  /// <summary>
  /// Limits comes from Stroke through ConvertColorValue.
  /// </summary>
  internal static ShapeRenderOptions ConvertOffset(BorderFormat node)
  {
   if (node == null)
    return null;

   return new ShapeRenderOptions
   {
    Limits = ConvertColorValue(node.Stroke)
   };
  }

  /// <summary>
  /// Duration is the Fill measure, or 0 when it yields no number.
  /// </summary>
  internal static ShapeTimeOffset ConvertScaleFactor(MarkerFormat node)
  {
   if (node == null)
    return null;

   return new ShapeTimeOffset
   {
    Duration = node.Fill.ToNullableLong() ?? 0
   };
  }

  /// <summary>
  /// Index is the font value, or 0 when it yields none.
  /// </summary>
  internal static ShapeIndex ConvertRotationAngle(LabelFormat node)
  {
   if (node == null)
    return null;

   return new ShapeIndex
   {
    Index = node.Font.GetIntValue() ?? 0
   };
  }

  /// <summary>
  /// Same mapping as ConvertTextBullet.
  /// </summary>
  internal static ShapeGroupData ConvertBulletTypeface(Io.FontSize node)
  {
   if (node == null)
    return null;

   return new ShapeGroupData
   {
    Limits = ConvertColorValue(node.Value)
   };
  }

  /// <summary>
  /// Offset is the colour measure or 0. Visible is true when Caption is absent and otherwise
  /// follows IsTrueValue.
  /// </summary>
  internal static ScaleOptions2 ConvertAxisOrientation(ErrorBarFormat node)
  {
   if (node == null)
    return null;

   return new ScaleOptions2
   {
    Offset = node.Color.ToNullableLong() ?? 0,
    Visible = node.Caption == null || AutoIo.ValueConversions.IsTrueValue(node.Caption)
   };
  }

  /// <summary>
  /// Enabled is true when Name is absent and otherwise follows IsTrueValue. Start and End become
  /// the outline and shadow properties.
  /// </summary>
  internal static GrapeCity.Documents.Excel.Drawing.OOModels.BorderSet ConvertGlossyFill(TrendlineFormat node)
  {
   if (node == null)
    return null;

   return new GrapeCity.Documents.Excel.Drawing.OOModels.BorderSet
   {
    Enabled = node.Name == null || AutoIo.ValueConversions.IsTrueValue(node.Name),
    Outline = ConvertChartTextProperties(node.Start),
    Shadow = ConvertChartTextProperties(node.End)
   };
  }

  /// <summary>
  /// Angle comes from Fill, or 0 when missing. The six parts follow the chart pairing over the
  /// data-label members.
  /// </summary>
  internal static GrapeCity.Documents.Excel.Drawing.OOModels.TextFormat2 ConvertNumberFormat(DataLabelsFormat node)
  {
   if (node == null)
    return null;
   return new GrapeCity.Documents.Excel.Drawing.OOModels.TextFormat2
   {
    Angle = node.Fill.ToNullableLong() ?? 0,
    Fill = ConvertLineProperties(node.Position),
    Line = ConvertFillProperties(node.Format),
    Glow = ConvertChartElement(node.Alignment),
    Shadow = ConvertLineEnds(node.Offset),
    Effects = ConvertLineCaps(node.Spacing),
    Reflection = ConvertLineJoin(node.Visibility)
   };
  }

  /// <summary>
  /// Gap comes from Area, or 0 when missing, and the two sides go through ConvertColorValue.
  /// </summary>
  internal static ErrorBarOptions2 ConvertFontScale(LayoutFormat node)
  {
   if (node == null)
    return null;

   return new ErrorBarOptions2
   {
    Gap = node.Area.ToNullableInt() ?? 0,
    Left = ConvertColorValue(node.Width),
    Right = ConvertColorValue(node.Height)
   };
  }

  /// <summary>
  /// Same mapping as ConvertTextBulletColor.
  /// </summary>
  internal static GrapeCity.Documents.Excel.Drawing.OOModels.PaddingOptions ConvertColorBand(EmphasisInfo node)
  {
   if (node == null)
    return null;

   return new GrapeCity.Documents.Excel.Drawing.OOModels.PaddingOptions
   {
    Top = ConvertColorValue(node.Bold),
    Bottom = ConvertColorValue(node.Italic)
   };
  }

  /// <summary>
  /// Numeric fields fall back to 0 and colour bounds go through ConvertColorValue. Visible is true
  /// unless AltDescription is present and not a true value.
  /// </summary>
  internal static ChartPlotOptions ConvertTickProperties(ShapeAppearanceWrapper node)
  {
   if (node == null)
    return null;

   var r = new ChartPlotOptions
   {
    Opacity = node.PrimaryFill?.ToNullableLong() ?? 0,
    Scale = node.SecondaryFill?.ToNullableLong() ?? 0,
    Rank = node.TertiaryFill?.ToNullableInt() ?? 0,
    MinBound = ConvertColorValue(node.LineStyle),
    MaxBound = ConvertColorValue(node.DashStyle),
    Spacing = node.ShadowColor?.ToNullableInt() ?? 0,
    Order = node.GlowColor?.ToNullableInt() ?? 0,
    Kind = ParseVerticalAlignment(node.AltTitle),
    Visible = node.AltDescription == null || AutoIo.ValueConversions.IsTrueValue(node.AltDescription),
    Fill = ConvertLineProperties(node.Layout),
    Line = ConvertFillProperties(node.Transform),
    Glow = ConvertChartElement(node.Connector),
    Shadow = ConvertLineEnds(node.Anchor),
    Effects = ConvertLineCaps(node.Guide),
    Reflection = ConvertLineJoin(node.Hyperlink)
   };

   return r;
  }

  /// <summary>
  /// Numeric fields fall back to 0 and colour fields go through ConvertColorValue. Enabled is true
  /// unless Description is present and not a true value.
  /// </summary>
  internal static ChartTextOptions ConvertMinorTicks(ShapeAppearance node)
  {
   if (node == null)
    return null;

   var r = new ChartTextOptions
   {
    Timeout = node.Fill.ToNullableLong() ?? 0,
    Start = ConvertColorValue(node.Outline),
    End = ConvertColorValue(node.Shadow),
    Step = ConvertColorValue(node.Glow),
    Range = ConvertColorValue(node.SoftEdge),
    Delay = node.Reflection.ToNullableLong() ?? 0,
    Repeat = node.Bevel?.ToNullableInt() ?? 0,
    Interval = node.Scene?.ToNullableInt() ?? 0,
    Left = ConvertColorValue(node.Texture),
    Right = ConvertColorValue(node.Pattern),
    Top = node.Effect?.ToNullableInt() ?? 0,
    Bottom = node.Highlight?.ToNullableInt() ?? 0,
    Mode = ParseVerticalAlignment(node.Title),
    Enabled = node.Description == null || AutoIo.ValueConversions.IsTrueValue(node.Description)
   };

   return r;
  }

  /// <summary>
  /// Both ends go through ConvertColorValue, so neither is null.
  /// </summary>
  internal static RangeSpacing ConvertTimeMarkers(HyperlinkFormat node)
  {
   if (node == null)
    return null;

   return new RangeSpacing
   {
    Start = ConvertColorValue(node.Address),
    End = ConvertColorValue(node.Target)
   };
  }

  /// <summary>
  /// Value is the source measure, or 0 when it yields no number.
  /// </summary>
  internal static PositionOffset ConvertBaselineOffset(ImageFormat node)
  {
   if (node == null)
    return null;
   return new PositionOffset
   {
    Value = node.Source.ToNullableLong() ?? 0
   };
  }

  /// <summary>
  /// Index comes from Start, or 0, and Style comes from End through ConvertColorValue.
  /// </summary>
  internal static BorderSpacing ConvertLabelOffset(ConnectorFormat node)
  {
   if (node == null)
    return null;

   return new BorderSpacing
   {
    Index = node.Start.ToNullableInt() ?? 0,
    Style = ConvertColorValue(node.End)
   };
  }

  /// <summary>
  /// Chart-side twin of ConvertPathShape, built from the chart helpers.
  /// </summary>
  internal static ChartDataSeries ConvertTitleDefinition(SeriesHolder2 node)
  {
   if (node == null)
    return null;

   ChartDataSeries series = new ChartDataSeries
   {
    Layout = ParseNoneStyle(node.Title),
    Trendlines = ConvertFillListStyle(node.Values),
    Colors = ConvertInsets(node.Format),
    Markers = ConvertLineWidth(node.Content),
    Labels = ConvertEffectReference(node.Image)
   };
   // IsSmooth is assigned only when Formula is present, so an absent formula keeps
   // ChartDataSeries' default.
   if (node.Formula != null)
    series.IsSmooth = AutoIo.ValueConversions.IsTrueValue(node.Formula);

   return series;
  }

  /// <summary>
  /// Chart-side twin of ConvertParagraphProperties. Index reads Color as a nullable uint with 0 as
  /// the fallback, without the long-to-uint cast.
  /// </summary>
  internal static ChartDataPoint ConvertChartHeader(ShapeRun node)
  {
   if (node == null)
    return null;

   ChartDataPoint point = new ChartDataPoint
   {
    Index = node.Color.ToNullableUInt() ?? 0,
    Details = ConvertShapeProperties(node.Style),
    Fill3 = ConvertInsets(node.Options),
    Layout = ConvertCharacterStyle(node.Shape),
    Geometry = ConvertCharacterTrack(node.Layout)
   };
   // Visible is assigned only when Text is present, and otherwise keeps ChartDataPoint's default.
   if (node.Text != null)
    point.Visible = AutoIo.ValueConversions.IsTrueValue(node.Text);

   return point;
  }

  /// <summary>
  /// Same field mapping as ConvertGeometryProperties, with both node lists going through
  /// ConvertColorTransform.
  /// </summary>
  internal static SheetDrawingInfo ConvertChartElement(ChartFormat node)
  {
   if (node == null)
    return null;

   return new SheetDrawingInfo
   {
    Anchors = AutoIo.ValueConversions.ToList(ConvertSolidColor(node.Outline)),
    Guides = AutoIo.ValueConversions.ToList(ConvertSolidColor(node.OutlineAlt)),
    Groups = AutoIo.ValueConversions.ToList(ConvertNoFill(node.Shadow)),
    Legends = AutoIo.ValueConversions.ToList(ConvertSchemeFill(node.Glow)),
    Notes = AutoIo.ValueConversions.ToList(ConvertSolidColor(node.OutlineCopy)),
    Borders = AutoIo.ValueConversions.ToList(ConvertAlphaModifier(node.SoftEdge)),
    Fills = AutoIo.ValueConversions.ToList(ConvertLumModifier(node.Reflection)),
    Lines = AutoIo.ValueConversions.ToList(ConvertColorModifier(node.TextBody)),
    Textures = AutoIo.ValueConversions.ToList(ConvertSatModifier(node.Scene)),
    Shadows = AutoIo.ValueConversions.ToList(ConvertLumModifier(node.ReflectionCopy)),
    Paths = AutoIo.ValueConversions.ToList(ConvertColorTransform(node.Nodes)),
    Labels = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Shape3D)),
    Markers = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Shape3DAlt)),
    Images = AutoIo.ValueConversions.ToList(ConvertColorTransform(node.EffectNodes)),
    Charts = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Shape3DTop)),
    Tables = AutoIo.ValueConversions.ToList(ConvertPercentModifier(node.Shape3DBottom))
   };
  }

  /// <summary>
  /// Name and Style are copied as they stand, and the other four values become strings through
  /// ToStringOrNull. Color feeds FontSize and Size feeds FontColor.
  /// </summary>
  internal static ParagraphStyle ConvertSeriesBlock(GlowData node)
  {
   if (node == null)
    return null;

   return new ParagraphStyle
   {
    FontFamily = node.Name,
    FontSize = AutoIo.ValueConversions.ToStringOrNull(node.Color),
    FontColor = AutoIo.ValueConversions.ToStringOrNull(node.Size),
    FontStyle = node.Style,
    Alignment = AutoIo.ValueConversions.ToStringOrNull(node.Fill),
    Spacing = AutoIo.ValueConversions.ToStringOrNull(node.Opacity),
    Link = ConvertAxisRange(node.Anchor)
   };
  }

  /// <summary>
  /// Same mapping as ConvertSeriesBlock, but into Oo.TextStyle.
  /// </summary>
  internal static Oo.TextStyle ConvertSeriesPoint(ShadowData node)
  {
   if (node == null)
    return null;

   return new Oo.TextStyle
   {
    FontFamily = node.Name,
    FontSize = AutoIo.ValueConversions.ToStringOrNull(node.Color),
    FontColor = AutoIo.ValueConversions.ToStringOrNull(node.Size),
    FontStyle = node.Style,
    Alignment = AutoIo.ValueConversions.ToStringOrNull(node.Fill),
    Spacing = AutoIo.ValueConversions.ToStringOrNull(node.Opacity),
    Link = ConvertAxisRange(node.Anchor)
   };
  }
 }
}
