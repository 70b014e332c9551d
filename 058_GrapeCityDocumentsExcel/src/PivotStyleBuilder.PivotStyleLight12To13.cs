/*
 * Builds two built-in pivot table style definitions. For each part of the pivot (whole table,
 * header, totals, stripes, subtotals, subheadings) it creates a cell format, registers it as a
 * default style in the builder's differentialFormats collection, and adds a table style element of
 * that type that points back to the format by index. Every format is added first and its index is
 * read from DefaultStyleCount straight afterward, so each pair of calls must stay adjacent. The
 * two styles have the same layout and differ only in their name and in one theme color index: 7 in
 * the first and 8 in the second.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Returns a new PivotStyleLight12 definition with twelve elements, each backed by its own
        /// format. The method calls AddDefaultStyle twelve times and does not check whether
        /// matching formats were registered before, so each call to it registers a fresh set.
        /// </summary>
        private TableStyleDefinition CreatePivotStyleLight12()
        {
            // ShowRowStripes is false, yet a FirstRowStripe element is still defined below; the
            // flag and the element list are set independently of each other. IsPivot marks the
            // definition as a pivot style.
            TableStyleDefinition result = new TableStyleDefinition() { ShowRowStripes = false, IsPivot = true, Name = "PivotStyleLight12" };

            // Base format for the whole table. It sets the font color from theme index 7 with a
            // negative tint and thin interior horizontal lines in the same theme color with a
            // positive tint. In SpreadsheetML a negative tint darkens a theme color and a positive
            // one lightens it. EdgeFlags names only Horizontal, so no outer edge is set here; the
            // medium outer edges appear on the header and total row formats. AppliedFlags lists
            // Font and Border to match the two members assigned, and the two must be edited
            // together.
            var wholeTable = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Flags = FontParts.Color
                },
                Border = new CellBorders()
                {
                    HorizontalBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Horizontal
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            };
            // The format must be registered before its element is built, because the next line
            // finds the format's position by reading DefaultStyleCount right after this call.
            differentialFormats.AddDefaultStyle(wholeTable);
            // DxfIndex is the count minus one, which is the position of the format just added. For
            // example, if DefaultStyleCount reads 1 after the add, this element points at index 0.
            // Putting another AddDefaultStyle call between these two lines would point the element
            // at the wrong format.
            result.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

            // Header row format. It uses a bold font in theme color 1 with no tint, medium borders
            // on all four outer edges in theme color 7, and a thin Horizontal line in theme color
            // 0 between stacked header rows. EdgeFlags lists exactly the five edges assigned.
            // Adding or removing an edge means changing both the member and this flag set.
            var headerRow = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Border = new CellBorders()
                {
                    TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    RightBorder = new BorderEdge() { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    HorizontalBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            };
            differentialFormats.AddDefaultStyle(headerRow);
            // Each element follows its own registration, so if every AddDefaultStyle call adds one
            // entry, the positions rise by one per element. With the whole table at N, the header
            // row is N+1, and so on up to N+11 for the last element.
            result.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

            // Total row format. It uses the same bold font and medium outer frame as the header
            // row, but it has no Horizontal member, and EdgeFlags lists only the four outer edges
            // to match.
            var totalRow = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Border = new CellBorders()
                {
                    TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    RightBorder = new BorderEdge() { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            };
            differentialFormats.AddDefaultStyle(totalRow);
            // The total row element takes the next position after the header row.
            result.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });

            // First column format: a single thin right edge in theme color 7 at tint 0, which
            // separates the first column from the columns after it. There is no font or fill, so
            // AppliedFlags holds Border alone.
            var firstColumnData = new CellFormat3()
            {
                Border = new CellBorders()
                {
                    RightBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Right
                },
                AppliedFlags = StyleParts.Border
            };
            differentialFormats.AddDefaultStyle(firstColumnData);
            result.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });

            // Row stripe format: thin edges on all four sides. It uses tint 0.5999… rather than
            // the 0.7999… used for the whole table's horizontal lines, so the stripe lines come
            // out a different shade of the same theme color.
            var firstRowStripe = new CellFormat3()
            {
                Border = new CellBorders()
                {
                    TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    RightBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            };
            differentialFormats.AddDefaultStyle(firstRowStripe);
            // With ShowRowStripes false on the definition, this element is present in Elements
            // regardless of that setting.
            result.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });

            // Column stripe format: the same four thin edges as the row stripe, but at tint 0, the
            // untinted theme color, so column stripe lines are full strength while row stripe
            // lines are lightened.
            var firstColumnStripe = new CellFormat3()
            {
                Border = new CellBorders()
                {
                    TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    RightBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            };
            differentialFormats.AddDefaultStyle(firstColumnStripe);
            result.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });

            // First subtotal row format. It combines the bold theme 1 font, a solid fill and thin
            // top and bottom lines at tint 0.5999…. The fill sets Background and Foreground to the
            // same theme color and tint, so the shade is the same whichever one a renderer reads
            // for a solid pattern. Only this format and the first row subheading set a fill, and
            // both use the same color.
            var firstSubtotal = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                Border = new CellBorders()
                {
                    TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border
            };
            differentialFormats.AddDefaultStyle(firstSubtotal);
            // This element uses the FirstSubtotalRow type. The second subtotal below has its own
            // format and position, so the two levels can be styled apart.
            result.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow });

            // Second subtotal row format: font only, bold in theme color 1. With no border or
            // fill, these rows differ from ordinary rows only by their font, and AppliedFlags is
            // Font alone to match.
            var secondSubtotal = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(secondSubtotal);
            result.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondSubtotalRow });

            // Second column subheading format: a thin top line in theme color 7 at tint 0.7999…,
            // the same color and tint as the whole table's horizontal lines.
            var secondColumnSubheading = new CellFormat3()
            {
                Border = new CellBorders()
                {
                    TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Top
                },
                AppliedFlags = StyleParts.Border
            };
            differentialFormats.AddDefaultStyle(secondColumnSubheading);
            result.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondColumnSubheading });

            // The third column subheading has the same content as the second. It is still a
            // separate object with its own AddDefaultStyle call, so the two elements get separate
            // positions and one can be changed without affecting the other.
            var thirdColumnSubheading = new CellFormat3()
            {
                Border = new CellBorders()
                {
                    TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Top
                },
                AppliedFlags = StyleParts.Border
            };
            differentialFormats.AddDefaultStyle(thirdColumnSubheading);
            // Like every element here, the third column subheading reads its index only after its
            // own format is registered.
            result.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.ThirdColumnSubheading });

            // First row subheading format. It has the same bold font and solid tinted fill as the
            // first subtotal, but instead of top and bottom lines it sets only a thin bottom line
            // in theme color 0, the same theme index as the header row's interior line.
            var firstRowSubheading = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                Border = new CellBorders()
                {
                    BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border
            };
            differentialFormats.AddDefaultStyle(firstRowSubheading);
            // The first row subheading element points at the format registered just above it.
            result.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowSubheading });

            // Second row subheading format: the same bold theme 1 font as the second subtotal,
            // with no border or fill.
            var secondRowSubheading = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(secondRowSubheading);
            result.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowSubheading });
            // The returned definition has twelve elements and no element type appears twice. This
            // method does not place the definition in any collection; only its formats have been
            // registered in differentialFormats.
            return result;
        }

        /// <summary>
        /// Builds PivotStyleLight13 with the same twelve elements, in the same order and with the
        /// same tints and line styles as PivotStyleLight12, but with theme index 8 wherever that
        /// style uses 7. Theme colors 0 and 1 are unchanged. A layout change made to one method has
        /// to be repeated in the other for the pair to stay alike.
        /// </summary>
        private TableStyleDefinition CreatePivotStyleLight13()
        {
            // The Name must differ from the other method's, since the name is what sets the two
            // definitions apart apart from their colors.
            TableStyleDefinition result = new TableStyleDefinition() { ShowRowStripes = false, IsPivot = true, Name = "PivotStyleLight13" };

            // Whole table format: theme 8 font with a negative tint and thin interior horizontal
            // lines at the lighter positive tint, with no outer edges.
            var wholeTable = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Flags = FontParts.Color
                },
                Border = new CellBorders()
                {
                    HorizontalBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Horizontal
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            };
            differentialFormats.AddDefaultStyle(wholeTable);
            // This method registers its own formats rather than reusing those from
            // PivotStyleLight12. If both are built starting from an empty collection and each add
            // adds one entry, PivotStyleLight12 takes positions 0 to 11 and this element lands at
            // 12.
            result.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

            // Header row format: bold theme 1 font, medium theme 8 outer frame, and a thin theme 0
            // line between header rows. All five edges are named in EdgeFlags.
            var headerRow = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Border = new CellBorders()
                {
                    TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    RightBorder = new BorderEdge() { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    HorizontalBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            };
            differentialFormats.AddDefaultStyle(headerRow);
            // Positions keep rising in step with registration, so the header here is one past this
            // method's whole table entry.
            result.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

            // Total row format: the header's bold font and medium frame without the interior
            // horizontal line.
            var totalRow = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Border = new CellBorders()
                {
                    TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    RightBorder = new BorderEdge() { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            };
            differentialFormats.AddDefaultStyle(totalRow);
            result.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });

            // First column format: a thin, untinted theme 8 right edge only.
            var firstColumnData = new CellFormat3()
            {
                Border = new CellBorders()
                {
                    RightBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Right
                },
                AppliedFlags = StyleParts.Border
            };
            differentialFormats.AddDefaultStyle(firstColumnData);
            result.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });

            // Row stripe format: four thin edges in theme 8 at tint 0.5999…, lighter than the
            // untinted column stripe edges that follow.
            var firstRowStripe = new CellFormat3()
            {
                Border = new CellBorders()
                {
                    TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    RightBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            };
            differentialFormats.AddDefaultStyle(firstRowStripe);
            result.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });

            // Column stripe format: four thin edges in the untinted theme 8 color.
            var firstColumnStripe = new CellFormat3()
            {
                Border = new CellBorders()
                {
                    TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    RightBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            };
            differentialFormats.AddDefaultStyle(firstColumnStripe);
            result.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });

            // First subtotal format: bold font, solid fill with matching Background and Foreground
            // in theme 8 at tint 0.7999…, and thin top and bottom lines at tint 0.5999….
            // AppliedFlags names all three parts set.
            var firstSubtotal = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                Border = new CellBorders()
                {
                    TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border
            };
            differentialFormats.AddDefaultStyle(firstSubtotal);
            result.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow });

            // Second subtotal format: the bold theme 1 font only, with no border or fill.
            var secondSubtotal = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(secondSubtotal);
            result.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondSubtotalRow });

            // Second column subheading format: a thin top line in theme 8 at tint 0.7999…,
            // matching this style's interior horizontal lines.
            var secondColumnSubheading = new CellFormat3()
            {
                Border = new CellBorders()
                {
                    TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Top
                },
                AppliedFlags = StyleParts.Border
            };
            differentialFormats.AddDefaultStyle(secondColumnSubheading);
            result.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondColumnSubheading });

            // The third column subheading repeats the second's content as its own object and
            // format, so each element keeps a separate position.
            var thirdColumnSubheading = new CellFormat3()
            {
                Border = new CellBorders()
                {
                    TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Top
                },
                AppliedFlags = StyleParts.Border
            };
            differentialFormats.AddDefaultStyle(thirdColumnSubheading);
            result.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.ThirdColumnSubheading });

            // First row subheading format: bold font, the same solid fill as the first subtotal,
            // and a thin bottom line in theme 0.
            var firstRowSubheading = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                Border = new CellBorders()
                {
                    BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border
            };
            differentialFormats.AddDefaultStyle(firstRowSubheading);
            result.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowSubheading });

            // Second row subheading format: bold theme 1 font only, the same as the second
            // subtotal.
            var secondRowSubheading = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(secondRowSubheading);
            // This is the last of the twelve add-then-read pairs in this method. The element's
            // index depends on this being the most recent AddDefaultStyle call.
            result.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowSubheading });
            // Returns the finished PivotStyleLight13 definition with all twelve elements, each
            // pointing at a format registered during this call.
            return result;
        }
    }
}
