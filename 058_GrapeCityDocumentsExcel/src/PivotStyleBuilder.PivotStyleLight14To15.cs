/*
 * Builds the built-in pivot table style definitions PivotStyleLight14 and PivotStyleLight15 for
 * the PivotStyleBuilder partial class. Each method creates a TableStyleDefinition, then handles
 * one styled region at a time: it fills a CellFormat3 with font, fill and border settings,
 * registers it through differentialFormats.AddDefaultStyle, and appends a TableStyleElement2 whose
 * DxfIndex is DefaultStyleCount - 1, read right after that call. Both methods write to the same
 * differentialFormats collection and build elements with the same workbook, which makes that
 * add-then-read order a strict rule. Every color is a theme reference with a tint, and neither
 * method takes any input.
 */
using System;
using System.Linq;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
  internal partial class PivotStyleBuilder
  {
    #region Light
    /// <summary>
    /// Builds PivotStyleLight14, a style drawn mainly with borders. Most of them use theme index 9
    /// at tints 0, 0.6 or 0.8, and only the first subtotal row and the first row subheading get a
    /// solid fill. It registers twelve formats through AddDefaultStyle, in the order written, and
    /// adds one element for each. A new element must repeat the same three steps: build the format,
    /// add it, then read the count.
    /// </summary>
    private TableStyleDefinition CreatePivotStyleLight14()
    {
      // Row stripes are switched off on the definition itself, yet a FirstRowStripe element is
      // still built further down. The stripe format therefore stays part of the definition
      // whatever this flag holds. Name is the key the style is known by, so it has to match the
      // method it lives in.
      TableStyleDefinition style = new TableStyleDefinition()
      {
        ShowRowStripes = false,
        IsPivot = true,
        Name = "PivotStyleLight14",
      };
      // The whole-table font sets only a color: theme index 9 with a negative tint, which in
      // SpreadsheetML darkens the theme color. FontParts.Color is the only font flag, so Bold and
      // the other font members are not marked as set for this region.
      CellFormat3 wholeTable = new CellFormat3()
      {
        Font = new FontStyle2()
          {
            Color = new ExcelColor()
            {
              Kind = ColorKind.Theme,
              Value = 9,
              Tint = -0.249977111117893d,
              Flags = ColorParts.All,
            },
            Flags = FontParts.Color,
          },
      };
      // The whole table gets a single border kind: the horizontal edge, which in table styles
      // means the lines between rows inside the region, not the outer top or bottom.
      CellBorders wholeTableBorders = new CellBorders();
      // The line is thin and uses theme index 9 with a tint near 0.8. That is much lighter than
      // the darkened font color above, so the row dividers look paler than the text.
      var wholeTableHorizontal = new BorderEdge() { LineStyle = BorderLineStyle.Thin };
      wholeTableHorizontal.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314d, Flags = ColorParts.All };
      wholeTableHorizontal.PartFlags = BorderParts.All;
      wholeTableBorders.HorizontalBorder = wholeTableHorizontal;
      // Every border object in this file sets EdgeFlags to exactly the edges it assigns. Here that
      // is Horizontal alone, so left, right, top and bottom stay unset.
      wholeTableBorders.EdgeFlags = BorderEdges.Horizontal;
      wholeTable.Border = wholeTableBorders;
      // AppliedFlags names the parts of this format that carry values, here font and border with
      // no fill. It matches the two members assigned above.
      wholeTable.AppliedFlags = StyleParts.Font | StyleParts.Border;
      // AddDefaultStyle must run before DefaultStyleCount is read on the next line. The element
      // finds its format only through the count taken right after this call. For example, if the
      // count reads 20 after the add, the element gets DxfIndex 19. Any other add to
      // differentialFormats between these two lines would point the element at the wrong format.
      differentialFormats.AddDefaultStyle(wholeTable);
      // The element links the region type WholeTable to the format just registered. The definition
      // keeps only this index, not the CellFormat3 object, so the index means something only
      // against differentialFormats.
      style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });
      // The header row text is bold in theme index 1 with tint 0, meaning no lightening or
      // darkening. Both Color and Bold are flagged so both reach the format.
      CellFormat3 headerRow = new CellFormat3()
      {
        Font = new FontStyle2()
          {
            Bold = true,
            Color = new ExcelColor()
            {
              Kind = ColorKind.Theme,
              Value = 1,
              Tint = 0d,
              Flags = ColorParts.All,
            },
            Flags = FontParts.Color | FontParts.Bold,
          },
      };
      // The header borders are a medium frame on all four outer edges in theme index 9 at tint 0,
      // plus a thin inner horizontal line. Each edge gets its own BorderEdge and ExcelColor
      // instance even though four of them hold equal values.
      CellBorders headerRowBorders = new CellBorders();
      var headerRowTop = new BorderEdge() { LineStyle = BorderLineStyle.Medium };
      headerRowTop.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0d, Flags = ColorParts.All };
      headerRowTop.PartFlags = BorderParts.All;
      headerRowBorders.TopBorder = headerRowTop;
      var headerRowBottom = new BorderEdge() { LineStyle = BorderLineStyle.Medium };
      headerRowBottom.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0d, Flags = ColorParts.All };
      headerRowBottom.PartFlags = BorderParts.All;
      headerRowBorders.BottomBorder = headerRowBottom;
      var headerRowLeft = new BorderEdge() { LineStyle = BorderLineStyle.Medium };
      headerRowLeft.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0d, Flags = ColorParts.All };
      headerRowLeft.PartFlags = BorderParts.All;
      headerRowBorders.LeftBorder = headerRowLeft;
      var headerRowRight = new BorderEdge() { LineStyle = BorderLineStyle.Medium };
      headerRowRight.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0d, Flags = ColorParts.All };
      headerRowRight.PartFlags = BorderParts.All;
      headerRowBorders.RightBorder = headerRowRight;
      // This inner divider uses theme index 0, not 9. Lines between rows inside the header
      // therefore differ in color from the medium outer frame.
      var headerRowHorizontal = new BorderEdge() { LineStyle = BorderLineStyle.Thin };
      headerRowHorizontal.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All };
      headerRowHorizontal.PartFlags = BorderParts.All;
      headerRowBorders.HorizontalBorder = headerRowHorizontal;
      // The flag set lists all five edges assigned above. Removing an edge assignment without also
      // removing its flag here, or the other way round, breaks the pairing that every border
      // object in this file keeps.
      headerRowBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal;
      headerRow.Border = headerRowBorders;
      headerRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
      differentialFormats.AddDefaultStyle(headerRow);
      style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });
      // The total row repeats the header font exactly: bold, theme index 1, tint 0, with both font
      // parts flagged.
      CellFormat3 totalRow = new CellFormat3()
      {
        Font = new FontStyle2()
          {
            Bold = true,
            Color = new ExcelColor()
            {
              Kind = ColorKind.Theme,
              Value = 1,
              Tint = 0d,
              Flags = ColorParts.All,
            },
            Flags = FontParts.Color | FontParts.Bold,
          },
      };
      // The total row borders copy the header's four medium outer edges in theme index 9. There is
      // no inner horizontal edge, which is the one difference from the header border set.
      CellBorders totalRowBorders = new CellBorders();
      var totalRowTop = new BorderEdge() { LineStyle = BorderLineStyle.Medium };
      totalRowTop.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0d, Flags = ColorParts.All };
      totalRowTop.PartFlags = BorderParts.All;
      totalRowBorders.TopBorder = totalRowTop;
      var totalRowBottom = new BorderEdge() { LineStyle = BorderLineStyle.Medium };
      totalRowBottom.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0d, Flags = ColorParts.All };
      totalRowBottom.PartFlags = BorderParts.All;
      totalRowBorders.BottomBorder = totalRowBottom;
      var totalRowLeft = new BorderEdge() { LineStyle = BorderLineStyle.Medium };
      totalRowLeft.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0d, Flags = ColorParts.All };
      totalRowLeft.PartFlags = BorderParts.All;
      totalRowBorders.LeftBorder = totalRowLeft;
      var totalRowRight = new BorderEdge() { LineStyle = BorderLineStyle.Medium };
      totalRowRight.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0d, Flags = ColorParts.All };
      totalRowRight.PartFlags = BorderParts.All;
      totalRowBorders.RightBorder = totalRowRight;
      // Only the four outer edges are flagged, in step with the four assignments above. No
      // Horizontal edge appears because none was assigned.
      totalRowBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom;
      totalRow.Border = totalRowBorders;
      totalRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
      // As with every element, the format is added first and the count is read in the next
      // statement to give the TotalRow element its index.
      differentialFormats.AddDefaultStyle(totalRow);
      style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });
      // The first column carries no font or fill. It gets only a thin right border in theme index
      // 9 at tint 0, which sets it apart from the columns to its right.
      CellFormat3 firstColumn = new CellFormat3();
      CellBorders firstColumnBorders = new CellBorders();
      var firstColumnRight = new BorderEdge() { LineStyle = BorderLineStyle.Thin };
      firstColumnRight.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0d, Flags = ColorParts.All };
      firstColumnRight.PartFlags = BorderParts.All;
      firstColumnBorders.RightBorder = firstColumnRight;
      firstColumnBorders.EdgeFlags = BorderEdges.Right;
      firstColumn.Border = firstColumnBorders;
      // Border is the only applied part because the CellFormat3 was created empty and only Border
      // was assigned to it.
      firstColumn.AppliedFlags = StyleParts.Border;
      differentialFormats.AddDefaultStyle(firstColumn);
      style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });
      // A first row stripe is boxed on all four sides by thin lines in theme index 9 at tint 0.6.
      // That is lighter than the column stripe borders below, which use tint 0.
      CellFormat3 firstRowStripe = new CellFormat3();
      CellBorders firstRowStripeBorders = new CellBorders();
      var firstRowStripeTop = new BorderEdge() { LineStyle = BorderLineStyle.Thin };
      firstRowStripeTop.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105d, Flags = ColorParts.All };
      firstRowStripeTop.PartFlags = BorderParts.All;
      firstRowStripeBorders.TopBorder = firstRowStripeTop;
      var firstRowStripeBottom = new BorderEdge() { LineStyle = BorderLineStyle.Thin };
      firstRowStripeBottom.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105d, Flags = ColorParts.All };
      firstRowStripeBottom.PartFlags = BorderParts.All;
      firstRowStripeBorders.BottomBorder = firstRowStripeBottom;
      var firstRowStripeLeft = new BorderEdge() { LineStyle = BorderLineStyle.Thin };
      firstRowStripeLeft.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105d, Flags = ColorParts.All };
      firstRowStripeLeft.PartFlags = BorderParts.All;
      firstRowStripeBorders.LeftBorder = firstRowStripeLeft;
      var firstRowStripeRight = new BorderEdge() { LineStyle = BorderLineStyle.Thin };
      firstRowStripeRight.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105d, Flags = ColorParts.All };
      firstRowStripeRight.PartFlags = BorderParts.All;
      firstRowStripeBorders.RightBorder = firstRowStripeRight;
      firstRowStripeBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom;
      firstRowStripe.Border = firstRowStripeBorders;
      firstRowStripe.AppliedFlags = StyleParts.Border;
      differentialFormats.AddDefaultStyle(firstRowStripe);
      style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });
      // The first column stripe repeats the row stripe's four-sided thin box but at tint 0. Its
      // lines are therefore full theme index 9 where the row stripe's are lightened.
      CellFormat3 firstColumnStripe = new CellFormat3();
      CellBorders firstColumnStripeBorders = new CellBorders();
      var firstColumnStripeTop = new BorderEdge() { LineStyle = BorderLineStyle.Thin };
      firstColumnStripeTop.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0d, Flags = ColorParts.All };
      firstColumnStripeTop.PartFlags = BorderParts.All;
      firstColumnStripeBorders.TopBorder = firstColumnStripeTop;
      var firstColumnStripeBottom = new BorderEdge() { LineStyle = BorderLineStyle.Thin };
      firstColumnStripeBottom.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0d, Flags = ColorParts.All };
      firstColumnStripeBottom.PartFlags = BorderParts.All;
      firstColumnStripeBorders.BottomBorder = firstColumnStripeBottom;
      var firstColumnStripeLeft = new BorderEdge() { LineStyle = BorderLineStyle.Thin };
      firstColumnStripeLeft.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0d, Flags = ColorParts.All };
      firstColumnStripeLeft.PartFlags = BorderParts.All;
      firstColumnStripeBorders.LeftBorder = firstColumnStripeLeft;
      var firstColumnStripeRight = new BorderEdge() { LineStyle = BorderLineStyle.Thin };
      firstColumnStripeRight.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0d, Flags = ColorParts.All };
      firstColumnStripeRight.PartFlags = BorderParts.All;
      firstColumnStripeBorders.RightBorder = firstColumnStripeRight;
      firstColumnStripeBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom;
      firstColumnStripe.Border = firstColumnStripeBorders;
      firstColumnStripe.AppliedFlags = StyleParts.Border;
      differentialFormats.AddDefaultStyle(firstColumnStripe);
      style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
      // The first subtotal row combines the bold theme index 1 font with a solid fill in theme
      // index 9 at a tint near 0.8. Background and Foreground get the same color, so either one
      // read for the solid pattern gives the same shade. FillParts.All marks the pattern and both
      // colors as set.
      CellFormat3 firstSubtotalRow = new CellFormat3()
      {
        Font = new FontStyle2()
          {
            Bold = true,
            Color = new ExcelColor()
            {
              Kind = ColorKind.Theme,
              Value = 1,
              Tint = 0d,
              Flags = ColorParts.All,
            },
            Flags = FontParts.Color | FontParts.Bold,
          },
        Fill = new PatternFillStyle()
          {
            PatternType = FillPattern.Solid,
            Background = new ExcelColor()
              {
                Kind = ColorKind.Theme,
                Value = 9,
                Tint = 0.799981688894314d,
                Flags = ColorParts.All,
              },
            Foreground = new ExcelColor()
              {
                Kind = ColorKind.Theme,
                Value = 9,
                Tint = 0.799981688894314d,
                Flags = ColorParts.All,
              },
            Flags = FillParts.All,
          },
      };
      // Only top and bottom edges are drawn, thin, in theme index 9 at tint 0.6. The subtotal band
      // is thus closed above and below but open at its sides.
      CellBorders firstSubtotalRowBorders = new CellBorders();
      var firstSubtotalRowTop = new BorderEdge() { LineStyle = BorderLineStyle.Thin };
      firstSubtotalRowTop.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105d, Flags = ColorParts.All };
      firstSubtotalRowTop.PartFlags = BorderParts.All;
      firstSubtotalRowBorders.TopBorder = firstSubtotalRowTop;
      var firstSubtotalRowBottom = new BorderEdge() { LineStyle = BorderLineStyle.Thin };
      firstSubtotalRowBottom.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105d, Flags = ColorParts.All };
      firstSubtotalRowBottom.PartFlags = BorderParts.All;
      firstSubtotalRowBorders.BottomBorder = firstSubtotalRowBottom;
      firstSubtotalRowBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
      firstSubtotalRow.Border = firstSubtotalRowBorders;
      // This is one of only two formats in this method that apply three parts, font, fill and
      // border. The other is the first row subheading below.
      firstSubtotalRow.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
      differentialFormats.AddDefaultStyle(firstSubtotalRow);
      style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow });
      // The second subtotal row keeps just the bold font and no border or fill. Because nothing is
      // assigned after the initializer, AppliedFlags is set inside it, unlike the formats that add
      // borders in later statements.
      CellFormat3 secondSubtotalRow = new CellFormat3()
      {
        Font = new FontStyle2()
        {
          Bold = true,
          Color = new ExcelColor()
          {
              Kind = ColorKind.Theme,
              Value = 1,
              Tint = 0d,
              Flags = ColorParts.All,
          },
          Flags = FontParts.Color | FontParts.Bold,
        },
        AppliedFlags = StyleParts.Font,
      };
      // Adding this font-only format still uses up one count step. The element on the next line
      // reads the count again and does not reuse the previous index.
      differentialFormats.AddDefaultStyle(secondSubtotalRow);
      style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondSubtotalRow });
      // The second column subheading draws only a thin top line in theme index 9 at a tint near
      // 0.8, the same values that the third column subheading uses below.
      CellFormat3 secondColumnSubheading = new CellFormat3();
      CellBorders secondColumnSubheadingBorders = new CellBorders();
      var secondColumnSubheadingTop = new BorderEdge() { LineStyle = BorderLineStyle.Thin };
      secondColumnSubheadingTop.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314d, Flags = ColorParts.All };
      secondColumnSubheadingTop.PartFlags = BorderParts.All;
      secondColumnSubheadingBorders.TopBorder = secondColumnSubheadingTop;
      secondColumnSubheadingBorders.EdgeFlags = BorderEdges.Top;
      secondColumnSubheading.Border = secondColumnSubheadingBorders;
      secondColumnSubheading.AppliedFlags = StyleParts.Border;
      differentialFormats.AddDefaultStyle(secondColumnSubheading);
      style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondColumnSubheading });
      // The third column subheading is built as a separate format with the same top border as the
      // second, so it is registered and indexed on its own.
      CellFormat3 thirdColumnSubheading = new CellFormat3();
      CellBorders thirdColumnSubheadingBorders = new CellBorders();
      var thirdColumnSubheadingTop = new BorderEdge() { LineStyle = BorderLineStyle.Thin };
      thirdColumnSubheadingTop.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314d, Flags = ColorParts.All };
      thirdColumnSubheadingTop.PartFlags = BorderParts.All;
      thirdColumnSubheadingBorders.TopBorder = thirdColumnSubheadingTop;
      thirdColumnSubheadingBorders.EdgeFlags = BorderEdges.Top;
      thirdColumnSubheading.Border = thirdColumnSubheadingBorders;
      thirdColumnSubheading.AppliedFlags = StyleParts.Border;
      differentialFormats.AddDefaultStyle(thirdColumnSubheading);
      style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.ThirdColumnSubheading });
      // The first row subheading uses the same bold font and the same solid fill, theme index 9 at
      // a tint near 0.8, as the first subtotal row. Its border is different, shown in the next
      // statements.
      CellFormat3 firstRowSubheading = new CellFormat3()
      {
        Font = new FontStyle2()
          {
            Bold = true,
            Color = new ExcelColor()
            {
              Kind = ColorKind.Theme,
              Value = 1,
              Tint = 0d,
              Flags = ColorParts.All,
            },
            Flags = FontParts.Color | FontParts.Bold,
          },
        Fill = new PatternFillStyle()
          {
            PatternType = FillPattern.Solid,
            Background = new ExcelColor()
              {
                Kind = ColorKind.Theme,
                Value = 9,
                Tint = 0.799981688894314d,
                Flags = ColorParts.All,
              },
            Foreground = new ExcelColor()
              {
                Kind = ColorKind.Theme,
                Value = 9,
                Tint = 0.799981688894314d,
                Flags = ColorParts.All,
              },
            Flags = FillParts.All,
          },
      };
      // Only a thin bottom line is set, and it uses theme index 0 at tint 0 rather than the theme
      // index 9 used by most borders in this method.
      CellBorders firstRowSubheadingBorders = new CellBorders();
      var firstRowSubheadingBottom = new BorderEdge() { LineStyle = BorderLineStyle.Thin };
      firstRowSubheadingBottom.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All };
      firstRowSubheadingBottom.PartFlags = BorderParts.All;
      firstRowSubheadingBorders.BottomBorder = firstRowSubheadingBottom;
      firstRowSubheadingBorders.EdgeFlags = BorderEdges.Bottom;
      firstRowSubheading.Border = firstRowSubheadingBorders;
      firstRowSubheading.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
      differentialFormats.AddDefaultStyle(firstRowSubheading);
      style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowSubheading });
      // The second row subheading mirrors the second subtotal row: a bold theme index 1 font only,
      // with AppliedFlags given in the initializer.
      CellFormat3 secondRowSubheading = new CellFormat3()
      {
        Font = new FontStyle2()
        {
          Bold = true,
          Color = new ExcelColor()
          {
              Kind = ColorKind.Theme,
              Value = 1,
              Tint = 0d,
              Flags = ColorParts.All,
          },
          Flags = FontParts.Color | FontParts.Bold,
        },
        AppliedFlags = StyleParts.Font,
      };
      differentialFormats.AddDefaultStyle(secondRowSubheading);
      style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowSubheading });
      // The returned definition holds twelve elements. Each refers to a format through an index
      // into differentialFormats and not through the CellFormat3 objects, which are not kept here.
      return style;
    }
    #endregion
    #region Light
    /// <summary>
    /// Builds PivotStyleLight15. It relies on solid fills in theme index 0 at tint about -0.15, a
    /// darkened shade, with thin borders in theme index 0 at darker tints. It creates no WholeTable
    /// element, and it registers eleven formats in the order written, each followed at once by the
    /// element that reads its index.
    /// </summary>
    private TableStyleDefinition CreatePivotStyleLight15()
    {
      // This uses the same definition flags as Light14: pivot, no row stripes. Only the name
      // differs, and it must match this method.
      TableStyleDefinition style = new TableStyleDefinition()
      {
        ShowRowStripes = false,
        IsPivot = true,
        Name = "PivotStyleLight15",
      };
      // The header row pairs the bold theme index 1 font with a solid fill in theme index 0 at
      // tint -0.15. Background and Foreground hold the same color so the solid fill shows one
      // shade.
      CellFormat3 headerRow = new CellFormat3()
      {
        Font = new FontStyle2()
          {
            Bold = true,
            Color = new ExcelColor()
              {
                Kind = ColorKind.Theme,
                Value = 1,
                Tint = 0d,
                Flags = ColorParts.All,
              },
            Flags = FontParts.Color | FontParts.Bold,
          },
        Fill = new PatternFillStyle()
          {
            PatternType = FillPattern.Solid,
            Background = new ExcelColor()
              {
                Kind = ColorKind.Theme,
                Value = 0,
                Tint = -0.149998474074526d,
                Flags = ColorParts.All,
              },
            Foreground = new ExcelColor()
              {
                Kind = ColorKind.Theme,
                Value = 0,
                Tint = -0.149998474074526d,
                Flags = ColorParts.All,
              },
            Flags = FillParts.All,
          },
      };
      // A single thin bottom line in theme index 0 at tint about -0.35 separates the header from
      // the rows below. It is darker than the header fill because its tint is more negative.
      CellBorders headerRowBorders = new CellBorders();
      var headerRowBottom = new BorderEdge() { LineStyle = BorderLineStyle.Thin };
      headerRowBottom.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736d, Flags = ColorParts.All };
      headerRowBottom.PartFlags = BorderParts.All;
      headerRowBorders.BottomBorder = headerRowBottom;
      headerRowBorders.EdgeFlags = BorderEdges.Bottom;
      headerRow.Border = headerRowBorders;
      // All three parts are flagged because font, fill and border were each assigned for the
      // header.
      headerRow.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
      differentialFormats.AddDefaultStyle(headerRow);
      style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });
      // The total row copies the header's font and fill exactly. Its border, set next, sits on the
      // top edge instead of the bottom.
      CellFormat3 totalRow = new CellFormat3()
      {
        Font = new FontStyle2()
          {
            Bold = true,
            Color = new ExcelColor()
              {
                Kind = ColorKind.Theme,
                Value = 1,
                Tint = 0d,
                Flags = ColorParts.All,
              },
            Flags = FontParts.Color | FontParts.Bold,
          },
        Fill = new PatternFillStyle()
          {
            PatternType = FillPattern.Solid,
            Background = new ExcelColor()
              {
                Kind = ColorKind.Theme,
                Value = 0,
                Tint = -0.149998474074526d,
                Flags = ColorParts.All,
              },
            Foreground = new ExcelColor()
              {
                Kind = ColorKind.Theme,
                Value = 0,
                Tint = -0.149998474074526d,
                Flags = ColorParts.All,
              },
            Flags = FillParts.All,
          },
      };
      // The top line reuses the header's bottom-line color, theme index 0 at tint about -0.35, so
      // the total row is marked off from the data above it in the same way the header is marked
      // off below.
      CellBorders totalRowBorders = new CellBorders();
      var totalRowTop = new BorderEdge() { LineStyle = BorderLineStyle.Thin };
      totalRowTop.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736d, Flags = ColorParts.All };
      totalRowTop.PartFlags = BorderParts.All;
      totalRowBorders.TopBorder = totalRowTop;
      totalRowBorders.EdgeFlags = BorderEdges.Top;
      totalRow.Border = totalRowBorders;
      totalRow.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
      differentialFormats.AddDefaultStyle(totalRow);
      style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });
      // The first row stripe is fill only, the same shaded theme index 0 fill as the header. With
      // no border to add later, AppliedFlags is given inside the initializer.
      CellFormat3 firstRowStripe = new CellFormat3()
      {
        Fill = new PatternFillStyle()
          {
            PatternType = FillPattern.Solid,
            Background = new ExcelColor()
              {
                Kind = ColorKind.Theme,
                Value = 0,
                Tint = -0.149998474074526d,
                Flags = ColorParts.All,
              },
            Foreground = new ExcelColor()
              {
                Kind = ColorKind.Theme,
                Value = 0,
                Tint = -0.149998474074526d,
                Flags = ColorParts.All,
              },
            Flags = FillParts.All,
          },
        AppliedFlags = StyleParts.Fill,
      };
      differentialFormats.AddDefaultStyle(firstRowStripe);
      style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });
      // The first column stripe sets its fill in the initializer but leaves AppliedFlags unset
      // there. The flags come after the borders are added, and they must include both Fill and
      // Border.
      CellFormat3 firstColumnStripe = new CellFormat3()
      {
        Fill = new PatternFillStyle()
          {
            PatternType = FillPattern.Solid,
            Background = new ExcelColor()
              {
                Kind = ColorKind.Theme,
                Value = 0,
                Tint = -0.149998474074526d,
                Flags = ColorParts.All,
              },
            Foreground = new ExcelColor()
              {
                Kind = ColorKind.Theme,
                Value = 0,
                Tint = -0.149998474074526d,
                Flags = ColorParts.All,
              },
            Flags = FillParts.All,
          },
      };
      // The column stripe's sides are thin left and right lines in theme index 0 at tint about
      // -0.25. That makes them lighter than the -0.35 lines under the header and over the total
      // row.
      CellBorders firstColumnStripeBorders = new CellBorders();
      var firstColumnStripeLeft = new BorderEdge() { LineStyle = BorderLineStyle.Thin };
      firstColumnStripeLeft.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893d, Flags = ColorParts.All };
      firstColumnStripeLeft.PartFlags = BorderParts.All;
      firstColumnStripeBorders.LeftBorder = firstColumnStripeLeft;
      var firstColumnStripeRight = new BorderEdge() { LineStyle = BorderLineStyle.Thin };
      firstColumnStripeRight.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893d, Flags = ColorParts.All };
      firstColumnStripeRight.PartFlags = BorderParts.All;
      firstColumnStripeBorders.RightBorder = firstColumnStripeRight;
      firstColumnStripeBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right;
      firstColumnStripe.Border = firstColumnStripeBorders;
      // Setting the flags here, after the borders, is what marks both parts as applied. If this
      // line were left out, no applied parts would be set on this format in the code shown.
      firstColumnStripe.AppliedFlags = StyleParts.Fill | StyleParts.Border;
      differentialFormats.AddDefaultStyle(firstColumnStripe);
      style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
      // The first subtotal column has only the shaded fill, with no font or border. It is the only
      // column-subtotal element in either method.
      CellFormat3 firstSubtotalColumn = new CellFormat3()
      {
        Fill = new PatternFillStyle()
          {
            PatternType = FillPattern.Solid,
            Background = new ExcelColor()
              {
                Kind = ColorKind.Theme,
                Value = 0,
                Tint = -0.149998474074526d,
                Flags = ColorParts.All,
              },
            Foreground = new ExcelColor()
              {
                Kind = ColorKind.Theme,
                Value = 0,
                Tint = -0.149998474074526d,
                Flags = ColorParts.All,
              },
            Flags = FillParts.All,
          },
        AppliedFlags = StyleParts.Fill,
      };
      differentialFormats.AddDefaultStyle(firstSubtotalColumn);
      style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalColumn });
      // The first subtotal row is the bold font alone, with no fill, unlike Light14's subtotal
      // row. Its borders come in the statements that follow.
      CellFormat3 firstSubtotalRow = new CellFormat3()
      {
        Font = new FontStyle2()
          {
            Bold = true,
            Color = new ExcelColor()
              {
                Kind = ColorKind.Theme,
                Value = 1,
                Tint = 0d,
                Flags = ColorParts.All,
              },
            Flags = FontParts.Color | FontParts.Bold,
          },
      };
      // These top and bottom lines use theme index 1 at tint about 0.5, a lightened shade. They
      // are the only borders in this method that are not theme index 0.
      CellBorders firstSubtotalRowBorders = new CellBorders();
      var firstSubtotalRowTop = new BorderEdge() { LineStyle = BorderLineStyle.Thin };
      firstSubtotalRowTop.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262d, Flags = ColorParts.All };
      firstSubtotalRowTop.PartFlags = BorderParts.All;
      firstSubtotalRowBorders.TopBorder = firstSubtotalRowTop;
      var firstSubtotalRowBottom = new BorderEdge() { LineStyle = BorderLineStyle.Thin };
      firstSubtotalRowBottom.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262d, Flags = ColorParts.All };
      firstSubtotalRowBottom.PartFlags = BorderParts.All;
      firstSubtotalRowBorders.BottomBorder = firstSubtotalRowBottom;
      firstSubtotalRowBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
      firstSubtotalRow.Border = firstSubtotalRowBorders;
      // Font and Border are flagged; Fill is absent because this format never assigns one.
      firstSubtotalRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
      differentialFormats.AddDefaultStyle(firstSubtotalRow);
      style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow });
      // The second subtotal row is again a font-only format with its flags in the initializer, the
      // same as in Light14.
      CellFormat3 secondSubtotalRow = new CellFormat3()
      {
        Font = new FontStyle2()
        {
          Bold = true,
          Color = new ExcelColor()
          {
              Kind = ColorKind.Theme,
              Value = 1,
              Tint = 0d,
              Flags = ColorParts.All,
          },
          Flags = FontParts.Color | FontParts.Bold,
        },
        AppliedFlags = StyleParts.Font,
      };
      differentialFormats.AddDefaultStyle(secondSubtotalRow);
      style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondSubtotalRow });
      // The first row subheading has the bold font and a bottom line matching the header's, theme
      // index 0 at tint about -0.35. It has no fill.
      CellFormat3 firstRowSubheading = new CellFormat3()
      {
        Font = new FontStyle2()
          {
            Bold = true,
            Color = new ExcelColor()
              {
                Kind = ColorKind.Theme,
                Value = 1,
                Tint = 0d,
                Flags = ColorParts.All,
              },
            Flags = FontParts.Color | FontParts.Bold,
          },
      };
      CellBorders firstRowSubheadingBorders = new CellBorders();
      var firstRowSubheadingBottom = new BorderEdge() { LineStyle = BorderLineStyle.Thin };
      firstRowSubheadingBottom.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736d, Flags = ColorParts.All };
      firstRowSubheadingBottom.PartFlags = BorderParts.All;
      firstRowSubheadingBorders.BottomBorder = firstRowSubheadingBottom;
      firstRowSubheadingBorders.EdgeFlags = BorderEdges.Bottom;
      firstRowSubheading.Border = firstRowSubheadingBorders;
      firstRowSubheading.AppliedFlags = StyleParts.Font | StyleParts.Border;
      differentialFormats.AddDefaultStyle(firstRowSubheading);
      style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowSubheading });
      // The second row subheading has only the bold font, built and registered like every other
      // element in this file.
      CellFormat3 secondRowSubheading = new CellFormat3()
      {
        Font = new FontStyle2()
        {
          Bold = true,
          Color = new ExcelColor()
          {
              Kind = ColorKind.Theme,
              Value = 1,
              Tint = 0d,
              Flags = ColorParts.All,
          },
          Flags = FontParts.Color | FontParts.Bold,
        },
        AppliedFlags = StyleParts.Font,
      };
      differentialFormats.AddDefaultStyle(secondRowSubheading);
      style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowSubheading });
      // The page field labels use the shaded fill plus a thin darker bottom line. Their values,
      // below, are built with identical settings as a separate format and element.
      CellFormat3 pageFieldLabels = new CellFormat3()
      {
        Fill = new PatternFillStyle()
          {
            PatternType = FillPattern.Solid,
            Background = new ExcelColor()
              {
                Kind = ColorKind.Theme,
                Value = 0,
                Tint = -0.149998474074526d,
                Flags = ColorParts.All,
              },
            Foreground = new ExcelColor()
              {
                Kind = ColorKind.Theme,
                Value = 0,
                Tint = -0.149998474074526d,
                Flags = ColorParts.All,
              },
            Flags = FillParts.All,
          },
      };
      // The bottom edge matches the header's bottom line, so label cells are underlined the same
      // way the header is.
      CellBorders pageFieldLabelsBorders = new CellBorders();
      var pageFieldLabelsBottom = new BorderEdge() { LineStyle = BorderLineStyle.Thin };
      pageFieldLabelsBottom.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736d, Flags = ColorParts.All };
      pageFieldLabelsBottom.PartFlags = BorderParts.All;
      pageFieldLabelsBorders.BottomBorder = pageFieldLabelsBottom;
      pageFieldLabelsBorders.EdgeFlags = BorderEdges.Bottom;
      pageFieldLabels.Border = pageFieldLabelsBorders;
      pageFieldLabels.AppliedFlags = StyleParts.Fill | StyleParts.Border;
      differentialFormats.AddDefaultStyle(pageFieldLabels);
      style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels });
      // The page field values repeat the labels' fill and border field for field. They still get
      // their own AddDefaultStyle call and their own index.
      CellFormat3 pageFieldValues = new CellFormat3()
      {
        Fill = new PatternFillStyle()
          {
            PatternType = FillPattern.Solid,
            Background = new ExcelColor()
              {
                Kind = ColorKind.Theme,
                Value = 0,
                Tint = -0.149998474074526d,
                Flags = ColorParts.All,
              },
            Foreground = new ExcelColor()
              {
                Kind = ColorKind.Theme,
                Value = 0,
                Tint = -0.149998474074526d,
                Flags = ColorParts.All,
              },
            Flags = FillParts.All,
          },
      };
      // This is the same thin bottom line in theme index 0 at tint about -0.35 as the labels.
      // EdgeFlags lists only Bottom to match it.
      CellBorders pageFieldValuesBorders = new CellBorders();
      var pageFieldValuesBottom = new BorderEdge() { LineStyle = BorderLineStyle.Thin };
      pageFieldValuesBottom.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736d, Flags = ColorParts.All };
      pageFieldValuesBottom.PartFlags = BorderParts.All;
      pageFieldValuesBorders.BottomBorder = pageFieldValuesBottom;
      pageFieldValuesBorders.EdgeFlags = BorderEdges.Bottom;
      pageFieldValues.Border = pageFieldValuesBorders;
      pageFieldValues.AppliedFlags = StyleParts.Fill | StyleParts.Border;
      differentialFormats.AddDefaultStyle(pageFieldValues);
      style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldValues });
      // The returned definition holds eleven elements. Unlike Light14 it has no WholeTable entry,
      // so no format for the whole table is registered by this method.
      return style;
    }
    #endregion
  }
}
