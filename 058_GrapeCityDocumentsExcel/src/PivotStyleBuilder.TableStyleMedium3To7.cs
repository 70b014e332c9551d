/*
 * Builds five table style definitions named TableStyleMedium3 through TableStyleMedium7. Each one
 * is a TableStyleDefinition whose elements point into the shared differentialFormats list by
 * index. Every builder follows the same order for each table region: create a CellFormat3, append
 * it with differentialFormats.AddDefaultStyle, then add a TableStyleElement2 whose DxfIndex is
 * DefaultStyleCount - 1, read right after that append. The seven regions, in order, are the whole
 * table, header row, total row, first column, last column, first row stripe and first column
 * stripe. The five methods differ only in the style name and in the theme colour index used for
 * borders and fills, which runs from 5 in Medium3 up to 9 in Medium7.
 */
using GrapeCity.Documents.Common;
using System;

namespace GrapeCity.Documents.Excel
{
  internal partial class PivotStyleBuilder
  {
    /// <summary>
    /// Produces the definition named TableStyleMedium3, whose borders and fills all use theme
    /// colour index 5. Besides returning the definition, the call appends seven formats to
    /// differentialFormats, one per AddDefaultStyle call. The returned elements hold only indexes
    /// into that list, so the definition is meaningful only together with this builder's
    /// differentialFormats.
    /// </summary>
    private TableStyleDefinition BuildMedium3Style()
    {
      // Elements starts out empty and is filled in the fixed order below; the Name is the only
      // per-style string, and everything else comes from the formats and elements added
      // afterwards.
      var tableStyle1 = new TableStyleDefinition() { Name = "TableStyleMedium3" };
      // The whole-table format starts with just a font colour: theme index 1 with tint 0.0. Flags
      // = FontParts.Color marks colour as the only font part set, so bold and the other font parts
      // stay unflagged.
      CellFormat3 wholeFormat = new CellFormat3() { Font = new FontStyle2() { Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color } };
      CellBorders borders = new CellBorders();
      // Each of the five edges of the whole-table border gets its own BorderEdge built from
      // identical values: a thin line, theme index 5, tint 0.399975585192419, and every part
      // flagged through BorderParts.All. Changing the border colour means editing all five lines.
      borders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      borders.BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      borders.LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      borders.RightBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      borders.HorizontalBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      // EdgeFlags lists the five edges assigned above: left, right, top, bottom and horizontal. No
      // vertical inner edge is assigned or flagged here, so a new edge must be added both as a
      // BorderEdge and in this flag set.
      borders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal;
      wholeFormat.Border = borders;
      // AppliedFlags names the parts set on this format, font and border. Fill is never assigned
      // on the whole-table format and is not flagged.
      wholeFormat.AppliedFlags = StyleParts.Font | StyleParts.Border;
      var format = wholeFormat;
      // The format must be appended before the element below is created, because DxfIndex is
      // computed from DefaultStyleCount after this call. If the two lines were swapped, the
      // element would read the count before this format is added.
      differentialFormats.AddDefaultStyle(format);
      // DxfIndex is DefaultStyleCount - 1, read just after the append, which ties this WholeTable
      // element to the format above. For example, if the count reads 20 after the call, the
      // element gets index 19. Every element in this file is constructed with the workbook field
      // and true.
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });
      // The header format combines a bold font in theme index 0 with a solid fill in theme index
      // 5, untinted. Background and Foreground carry the same colour, so whichever one is read for
      // a solid fill yields that colour. AppliedFlags marks font and fill but no border.
      format = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.0, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.0, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Font | StyleParts.Fill };
      differentialFormats.AddDefaultStyle(format);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });
      // The total-row format is built in steps: the bold font in theme index 1 comes first, the
      // border is assigned below, and AppliedFlags is set last, once both parts are in place.
      CellFormat3 totalFormat = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold } };
      CellFormat3 totalTarget = totalFormat;
      CellBorders totalBorders = new CellBorders();
      // The total row's top line is Double, in theme index 5 with tint 0.0, unlike the thin,
      // tinted lines of the whole-table border.
      totalBorders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Double, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      CellBorders totalBordersTarget = totalBorders;
      // Only Top is flagged, so the total row's border defines just the line above that row; no
      // other edge is assigned on this CellBorders.
      totalBordersTarget.EdgeFlags = BorderEdges.Top;
      totalTarget.Border = totalBordersTarget;
      // Font and Border are flagged to match the two parts assigned above; this flag set has to
      // change together with any part added to or removed from the total-row format.
      totalFormat.AppliedFlags = StyleParts.Font | StyleParts.Border;
      var nextFormat = totalFormat;
      differentialFormats.AddDefaultStyle(nextFormat);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });
      // The first-column format is only a bold font in theme index 1; with AppliedFlags = Font it
      // sets no fill or border of its own.
      nextFormat = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
      differentialFormats.AddDefaultStyle(nextFormat);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });
      // The last column gets its own CellFormat3 with the same values as the first column instead
      // of reusing that object. Each element therefore has its own entry in differentialFormats,
      // and one can be edited without touching the other.
      nextFormat = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
      differentialFormats.AddDefaultStyle(nextFormat);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn });
      // The row-stripe fill uses theme index 5 with tint 0.799981688894314, a larger tint than the
      // 0.399975585192419 on the borders. As in the header, Background and Foreground hold the
      // same colour.
      nextFormat = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };
      differentialFormats.AddDefaultStyle(nextFormat);
      // Only FirstRowStripe is given a format here; no SecondRowStripe element is added to this
      // definition.
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });
      // The column stripe repeats the row-stripe values in a fresh object, so the two stripes
      // remain separate entries.
      nextFormat = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };
      differentialFormats.AddDefaultStyle(nextFormat);
      // FirstColumnStripe is the seventh and last element. The order of Elements follows the order
      // of the appends above, and each index pairing depends on that order.
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
      // The returned definition holds seven elements, each referencing the differentialFormats
      // entry appended just before it was created.
      return tableStyle1;
    }

    /// <summary>
    /// Follows the same construction as TableStyleMedium3, but with theme colour index 6 in every
    /// border and fill. The font colours, index 1 for body text and index 0 in the header, are
    /// unchanged.
    /// </summary>
    private TableStyleDefinition BuildMedium4Style()
    {
      var tableStyle1 = new TableStyleDefinition() { Name = "TableStyleMedium4" };
      CellFormat3 wholeFormat = new CellFormat3() { Font = new FontStyle2() { Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color } };
      CellBorders borders = new CellBorders();
      // Within the whole-table border block, the colour is the only value that differs from
      // Medium3: theme index 6 instead of 5, with the same tint 0.399975585192419 on all five
      // edges.
      borders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      borders.BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      borders.LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      borders.RightBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      borders.HorizontalBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      borders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal;
      wholeFormat.Border = borders;
      wholeFormat.AppliedFlags = StyleParts.Font | StyleParts.Border;
      var format = wholeFormat;
      differentialFormats.AddDefaultStyle(format);
      // Trace for this method: if DefaultStyleCount reads 7 after the append above, WholeTable
      // gets index 6. Each of the next six elements then takes the count read after its own
      // append.
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });
      // Only the fill colour changes from one style to the next; the bold header font keeps theme
      // index 0 in all five builders.
      format = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.0, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.0, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Font | StyleParts.Fill };
      differentialFormats.AddDefaultStyle(format);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });
      CellFormat3 totalFormat = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold } };
      CellFormat3 totalTarget = totalFormat;
      CellBorders totalBorders = new CellBorders();
      // The total row's Double top line uses theme index 6, untinted, matching the header fill
      // colour rather than the tinted border colour.
      totalBorders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Double, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      CellBorders totalBordersTarget = totalBorders;
      totalBordersTarget.EdgeFlags = BorderEdges.Top;
      totalTarget.Border = totalBordersTarget;
      // Font and Border are flagged on the same object that received the bold font and the
      // top-only border above.
      totalFormat.AppliedFlags = StyleParts.Font | StyleParts.Border;
      var nextFormat = totalFormat;
      differentialFormats.AddDefaultStyle(nextFormat);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });
      nextFormat = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
      differentialFormats.AddDefaultStyle(nextFormat);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });
      nextFormat = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
      differentialFormats.AddDefaultStyle(nextFormat);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn });
      // The stripes use theme index 6 with tint 0.799981688894314, and both stripe formats are
      // built from identical values.
      nextFormat = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };
      differentialFormats.AddDefaultStyle(nextFormat);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });
      nextFormat = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };
      differentialFormats.AddDefaultStyle(nextFormat);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
      // Returns the TableStyleMedium4 definition; its seven formats have already been appended to
      // differentialFormats.
      return tableStyle1;
    }

    /// <summary>
    /// Builds TableStyleMedium5 with the same seven steps, using theme colour index 7 for borders
    /// and fills.
    /// </summary>
    private TableStyleDefinition BuildMedium5Style()
    {
      var tableStyle1 = new TableStyleDefinition() { Name = "TableStyleMedium5" };
      CellFormat3 wholeFormat = new CellFormat3() { Font = new FontStyle2() { Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color } };
      CellBorders borders = new CellBorders();
      // Theme index 7 with tint 0.399975585192419 is used here and on the next four edges.
      borders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      borders.BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      borders.LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      borders.RightBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      borders.HorizontalBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      borders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal;
      wholeFormat.Border = borders;
      wholeFormat.AppliedFlags = StyleParts.Font | StyleParts.Border;
      var format = wholeFormat;
      // AddDefaultStyle receives the format object itself, while the element below is given only
      // the numeric index that locates it.
      differentialFormats.AddDefaultStyle(format);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });
      // The header has a bold font in theme index 0 on a solid, untinted fill in theme index 7.
      format = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.0, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.0, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Font | StyleParts.Fill };
      differentialFormats.AddDefaultStyle(format);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });
      CellFormat3 totalFormat = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold } };
      CellFormat3 totalTarget = totalFormat;
      CellBorders totalBorders = new CellBorders();
      // The Double top line of the total row is in theme index 7; only the Top flag is set on it
      // below.
      totalBorders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Double, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      CellBorders totalBordersTarget = totalBorders;
      totalBordersTarget.EdgeFlags = BorderEdges.Top;
      totalTarget.Border = totalBordersTarget;
      totalFormat.AppliedFlags = StyleParts.Font | StyleParts.Border;
      var nextFormat = totalFormat;
      differentialFormats.AddDefaultStyle(nextFormat);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });
      nextFormat = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
      differentialFormats.AddDefaultStyle(nextFormat);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });
      nextFormat = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
      differentialFormats.AddDefaultStyle(nextFormat);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn });
      // The stripe fills use theme index 7 at tint 0.799981688894314 for both Background and
      // Foreground.
      nextFormat = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };
      differentialFormats.AddDefaultStyle(nextFormat);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });
      nextFormat = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };
      differentialFormats.AddDefaultStyle(nextFormat);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
      // Returns TableStyleMedium5 with the same seven element types, in the same order, as the
      // other builders.
      return tableStyle1;
    }

    /// <summary>
    /// Produces TableStyleMedium6, identical to the other builders apart from the name and theme
    /// colour index 8.
    /// </summary>
    private TableStyleDefinition BuildMedium6Style()
    {
      var tableStyle1 = new TableStyleDefinition() { Name = "TableStyleMedium6" };
      CellFormat3 wholeFormat = new CellFormat3() { Font = new FontStyle2() { Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color } };
      CellBorders borders = new CellBorders();
      // All five whole-table edges use theme index 8, thin, with tint 0.399975585192419.
      borders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      borders.BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      borders.LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      borders.RightBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      borders.HorizontalBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      borders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal;
      wholeFormat.Border = borders;
      wholeFormat.AppliedFlags = StyleParts.Font | StyleParts.Border;
      var format = wholeFormat;
      differentialFormats.AddDefaultStyle(format);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });
      // The header uses the same bold theme-index-0 font, with a solid fill in theme index 8 and
      // tint 0.0.
      format = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Font | StyleParts.Fill };
      differentialFormats.AddDefaultStyle(format);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });
      CellFormat3 totalFormat = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold } };
      CellFormat3 totalTarget = totalFormat;
      CellBorders totalBorders = new CellBorders();
      // The total row's Double top border is in untinted theme index 8.
      totalBorders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Double, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      CellBorders totalBordersTarget = totalBorders;
      totalBordersTarget.EdgeFlags = BorderEdges.Top;
      totalTarget.Border = totalBordersTarget;
      totalFormat.AppliedFlags = StyleParts.Font | StyleParts.Border;
      var nextFormat = totalFormat;
      differentialFormats.AddDefaultStyle(nextFormat);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });
      nextFormat = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
      differentialFormats.AddDefaultStyle(nextFormat);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });
      nextFormat = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
      differentialFormats.AddDefaultStyle(nextFormat);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn });
      // Both stripe formats use theme index 8 with tint 0.799981688894314 and flag only the fill.
      nextFormat = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };
      differentialFormats.AddDefaultStyle(nextFormat);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });
      nextFormat = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };
      differentialFormats.AddDefaultStyle(nextFormat);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
      // Returns the TableStyleMedium6 definition after seven appends to differentialFormats.
      return tableStyle1;
    }

    /// <summary>
    /// Produces TableStyleMedium7, the last builder in this file, using theme colour index 9 for
    /// borders and fills.
    /// </summary>
    private TableStyleDefinition BuildMedium7Style()
    {
      var tableStyle1 = new TableStyleDefinition() { Name = "TableStyleMedium7" };
      CellFormat3 wholeFormat = new CellFormat3() { Font = new FontStyle2() { Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color } };
      CellBorders borders = new CellBorders();
      // Thin edges in theme index 9, tint 0.399975585192419, are repeated for top, bottom, left,
      // right and horizontal.
      borders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      borders.BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      borders.LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      borders.RightBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      borders.HorizontalBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      borders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal;
      wholeFormat.Border = borders;
      wholeFormat.AppliedFlags = StyleParts.Font | StyleParts.Border;
      var format = wholeFormat;
      differentialFormats.AddDefaultStyle(format);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });
      // The header gets a bold font in theme index 0 with a solid theme-index-9 fill; AppliedFlags
      // covers font and fill.
      format = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.0, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.0, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Font | StyleParts.Fill };
      differentialFormats.AddDefaultStyle(format);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });
      CellFormat3 totalFormat = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold } };
      CellFormat3 totalTarget = totalFormat;
      CellBorders totalBorders = new CellBorders();
      // The total row's Double top line is in theme index 9 with tint 0.0.
      totalBorders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Double, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      CellBorders totalBordersTarget = totalBorders;
      totalBordersTarget.EdgeFlags = BorderEdges.Top;
      totalTarget.Border = totalBordersTarget;
      totalFormat.AppliedFlags = StyleParts.Font | StyleParts.Border;
      var nextFormat = totalFormat;
      differentialFormats.AddDefaultStyle(nextFormat);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });
      nextFormat = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
      differentialFormats.AddDefaultStyle(nextFormat);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });
      nextFormat = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
      differentialFormats.AddDefaultStyle(nextFormat);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn });
      // Row stripes are filled with theme index 9 at tint 0.799981688894314, and the column stripe
      // below repeats the same values.
      nextFormat = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };
      differentialFormats.AddDefaultStyle(nextFormat);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });
      nextFormat = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };
      differentialFormats.AddDefaultStyle(nextFormat);
      tableStyle1.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
      // Returns TableStyleMedium7; its element DxfIndex values are valid only against the
      // differentialFormats list that this call appended to.
      return tableStyle1;
    }
  }
}
