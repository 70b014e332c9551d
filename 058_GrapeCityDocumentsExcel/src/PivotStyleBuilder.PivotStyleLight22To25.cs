/*
 * Builds four built-in pivot table styles, each as a TableStyleDefinition named after itself, made
 * of ten TableStyleElement2 entries that each point at a differential cell format. Every method
 * follows the same pattern: create the definition, then for each element append a CellFormat3 to
 * the shared differentialFormats collection and immediately add an element whose DxfIndex is
 * DefaultStyleCount - 1, so each element refers to the format appended just before it. Because
 * differentialFormats and workbook are shared instance state, each call appends ten more formats,
 * and the order of each add-then-index pair must be kept. Light22 is drawn from theme colors 0 and
 * 1 with bold labels, while Light23, Light24 and Light25 share one layout and differ only in the
 * theme accent index (4, 5 and 6).
 */
namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Builds the Light22 definition from theme colors 1 (text and borders) and 0 (stripe
        /// fill), with bold fonts on the header, total, first column, subtotal and page field label
        /// elements. Ten formats are appended to differentialFormats in a fixed order, and the
        /// elements take indices matching that order, so calling this method grows the shared
        /// format list by ten entries each time.
        /// </summary>
        private TableStyleDefinition CreatePivotStyleLight22()
        {
            // Every definition here is flagged as a pivot style and has ShowRowStripes turned off;
            // the stripe elements added below are still registered on it. Name is the only value
            // that tells the four definitions apart once they are built.
            var style = new TableStyleDefinition
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleLight22"
            };
            // Whole-table format: text in theme color 1 at tint 0, plus thin borders on the four
            // outer edges and on inner vertical lines, all in theme color 1 at tint
            // 0.49998474074526223. EdgeFlags names the five edges that get a BorderEdge, and
            // AppliedFlags lists Font and Border, matching the two parts this format fills in. No
            // horizontal inner border is set, so rows are only separated where other elements draw
            // top or bottom edges.
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color }, Border = new CellBorders { EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Vertical, RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.49998474074526223, Flags = ColorParts.All }, PartFlags = BorderParts.All }, LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.49998474074526223, Flags = ColorParts.All }, PartFlags = BorderParts.All }, VerticalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.49998474074526223, Flags = ColorParts.All }, PartFlags = BorderParts.All }, BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.49998474074526223, Flags = ColorParts.All }, PartFlags = BorderParts.All }, TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.49998474074526223, Flags = ColorParts.All }, PartFlags = BorderParts.All } }, AppliedFlags = StyleParts.Font | StyleParts.Border });
            // DxfIndex is read right after AddDefaultStyle, so it takes the position of the format
            // just appended, provided each add raises DefaultStyleCount by one. For example, if
            // the count is 40 before this method runs, WholeTable gets 40, HeaderRow 41, and so
            // on, until PageFieldLabels gets 49 and the count ends at 50. Adding the element
            // before its format, or inserting another AddDefaultStyle between the two lines, would
            // point the element at a different format.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });
            // Header row: bold text in theme color 1 with a single thin bottom edge. The font
            // Flags list Color and Bold, so both properties are marked as set, and EdgeFlags holds
            // only Bottom because BottomBorder is the only edge given.
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Bold = true, Flags = FontParts.Color | FontParts.Bold, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All } }, Border = new CellBorders { BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.49998474074526223, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Bottom }, AppliedFlags = StyleParts.Font | StyleParts.Border });
            // HeaderRow picks up the bold, bottom-bordered format appended on the line above.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });
            // Total row mirrors the header row, with the thin edge moved to the top (EdgeFlags
            // Top, TopBorder only) so the line sits between the data and the totals.
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Bold = true, Flags = FontParts.Color | FontParts.Bold, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All } }, Border = new CellBorders { TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.49998474074526223, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Top }, AppliedFlags = StyleParts.Font | StyleParts.Border });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });
            // First column: bold theme color 1 text and nothing else. AppliedFlags is Font alone,
            // so this format sets no fill or border of its own.
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Bold = true, Flags = FontParts.Color | FontParts.Bold, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All } }, AppliedFlags = StyleParts.Font });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });
            // First row stripe: a solid fill whose Background and Foreground are both theme color
            // 0 at tint -0.14999847407452621, so the Solid pattern gives one even shade. It also
            // draws thin top and bottom edges in the same border color as the whole table;
            // AppliedFlags combines Fill and Border to match.
            differentialFormats.AddDefaultStyle(new CellFormat3() { Fill = new PatternFillStyle() { Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.14999847407452621, Flags = ColorParts.All }, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.14999847407452621, Flags = ColorParts.All }, PatternType = FillPattern.Solid }, Border = new CellBorders { TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.49998474074526223, Flags = ColorParts.All }, PartFlags = BorderParts.All }, BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.49998474074526223, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Top | BorderEdges.Bottom }, AppliedFlags = StyleParts.Fill | StyleParts.Border });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });
            // First column stripe uses the same solid fill as the row stripe but no borders, so
            // AppliedFlags is Fill alone.
            differentialFormats.AddDefaultStyle(new CellFormat3() { Fill = new PatternFillStyle() { Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.14999847407452621, Flags = ColorParts.All }, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.14999847407452621, Flags = ColorParts.All }, PatternType = FillPattern.Solid }, AppliedFlags = StyleParts.Fill });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
            // First subtotal column: bold theme color 1 text, with thin left and right edges in
            // theme color 0 at tint -0.34998626667073579. This is the only element in Light22
            // whose borders use theme color 0 rather than theme color 1, and EdgeFlags lists just
            // Left and Right to match the two edges given.
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Bold = true, Flags = FontParts.Color | FontParts.Bold, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All } }, Border = new CellBorders { LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.34998626667073579, Flags = ColorParts.All }, PartFlags = BorderParts.All }, RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.34998626667073579, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Left | BorderEdges.Right }, AppliedFlags = StyleParts.Font | StyleParts.Border });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalColumn });
            // First subtotal row, second subtotal row and page field labels each get their own
            // bold theme color 1 format that sets only the font. The three formats are separate,
            // identical entries rather than one shared index, so each element appends one more
            // format.
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Bold = true, Flags = FontParts.Color | FontParts.Bold, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All } }, AppliedFlags = StyleParts.Font });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow });
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Bold = true, Flags = FontParts.Color | FontParts.Bold, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All } }, AppliedFlags = StyleParts.Font });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondSubtotalRow });
            // Page field labels reuse the bold-only font format once more, as the tenth and last
            // format appended by this method.
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Bold = true, Flags = FontParts.Color | FontParts.Bold, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All } }, AppliedFlags = StyleParts.Font });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels });
            // The returned definition holds ten elements whose DxfIndex values form a run of ten
            // consecutive positions in differentialFormats, in the order the formats were appended
            // above.
            return style;
        }

        /// <summary>
        /// Builds the Light23 definition around theme color 4. Compared with Light22, no element
        /// sets Bold (font Flags hold only Color), text uses theme color 4 at tint
        /// -0.2499771111178934, borders use theme color 4 at tint 0, and the stripes are filled
        /// with theme color 4 at tint 0.7999816888943144. The ten add-then-index pairs keep the
        /// same order as Light22, so the element types line up one to one across the three methods
        /// built this way.
        /// </summary>
        private TableStyleDefinition CreatePivotStyleLight23()
        {
            var style = new TableStyleDefinition
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleLight23"
            };
            // Whole table: text in theme color 4 darkened by the negative tint, and thin borders
            // on the four outer edges and inner verticals in theme color 4 at tint 0. As in
            // Light22, EdgeFlags names exactly the five edges given.
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.2499771111178934, Flags = ColorParts.All }, Flags = FontParts.Color }, Border = new CellBorders { EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Vertical, RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All }, LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All }, VerticalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All }, BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All }, TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All } }, AppliedFlags = StyleParts.Font | StyleParts.Border });
            // WholeTable takes the position of the format appended on the line above, following
            // the same add-then-index rule as every pair in these methods.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });
            // Header row: same darkened theme color 4 text without bold, with only a thin bottom
            // edge in theme color 4 at tint 0.
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Flags = FontParts.Color, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.2499771111178934, Flags = ColorParts.All } }, Border = new CellBorders { BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Bottom }, AppliedFlags = StyleParts.Font | StyleParts.Border });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });
            // Total row: the header row format with the edge moved to the top, so EdgeFlags holds
            // only Top.
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Flags = FontParts.Color, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.2499771111178934, Flags = ColorParts.All } }, Border = new CellBorders { TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Top }, AppliedFlags = StyleParts.Font | StyleParts.Border });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });
            // First column sets only the font color; AppliedFlags is Font alone, with no border or
            // fill.
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Flags = FontParts.Color, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.2499771111178934, Flags = ColorParts.All } }, AppliedFlags = StyleParts.Font });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });
            // First row stripe: solid fill in theme color 4 at tint 0.7999816888943144, used for
            // both Background and Foreground. Its top and bottom edges keep theme color 1 at tint
            // 0.49998474074526223, the same values Light22 uses, rather than switching to theme
            // color 4.
            differentialFormats.AddDefaultStyle(new CellFormat3() { Fill = new PatternFillStyle() { Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.7999816888943144, Flags = ColorParts.All }, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.7999816888943144, Flags = ColorParts.All }, PatternType = FillPattern.Solid }, Border = new CellBorders { TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.49998474074526223, Flags = ColorParts.All }, PartFlags = BorderParts.All }, BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.49998474074526223, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Top | BorderEdges.Bottom }, AppliedFlags = StyleParts.Fill | StyleParts.Border });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });
            // First column stripe carries the same light solid fill with no border, so only Fill
            // is applied.
            differentialFormats.AddDefaultStyle(new CellFormat3() { Fill = new PatternFillStyle() { Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.7999816888943144, Flags = ColorParts.All }, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.7999816888943144, Flags = ColorParts.All }, PatternType = FillPattern.Solid }, AppliedFlags = StyleParts.Fill });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
            // First subtotal column: font color only, unlike Light22, where this element also has
            // left and right edges and bold text.
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Flags = FontParts.Color, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.2499771111178934, Flags = ColorParts.All } }, AppliedFlags = StyleParts.Font });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalColumn });
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Flags = FontParts.Color, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.2499771111178934, Flags = ColorParts.All } }, AppliedFlags = StyleParts.Font });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow });
            // Second subtotal row and page field labels each get their own copy of the
            // font-color-only format, as in Light22.
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Flags = FontParts.Color, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.2499771111178934, Flags = ColorParts.All } }, AppliedFlags = StyleParts.Font });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondSubtotalRow });
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Flags = FontParts.Color, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.2499771111178934, Flags = ColorParts.All } }, AppliedFlags = StyleParts.Font });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels });
            // Returns the definition with ten elements pointing at the ten formats just appended,
            // in the same element order as Light22.
            return style;
        }

        /// <summary>
        /// Builds the Light24 definition with the same layout, tints and element order as Light23,
        /// using theme color 5 wherever Light23 uses theme color 4. The only values that stay on
        /// theme color 1 are the row-stripe top and bottom edges.
        /// </summary>
        private TableStyleDefinition CreatePivotStyleLight24()
        {
            var style = new TableStyleDefinition
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleLight24"
            };
            // Whole table: darkened theme color 5 text and thin theme color 5 borders on the outer
            // edges and inner verticals, following the same EdgeFlags and AppliedFlags pattern as
            // the other whole-table formats.
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = -0.2499771111178934, Flags = ColorParts.All }, Flags = FontParts.Color }, Border = new CellBorders { EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Vertical, RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All }, LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All }, VerticalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All }, BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All }, TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All } }, AppliedFlags = StyleParts.Font | StyleParts.Border });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Flags = FontParts.Color, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = -0.2499771111178934, Flags = ColorParts.All } }, Border = new CellBorders { BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Bottom }, AppliedFlags = StyleParts.Font | StyleParts.Border });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Flags = FontParts.Color, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = -0.2499771111178934, Flags = ColorParts.All } }, Border = new CellBorders { TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Top }, AppliedFlags = StyleParts.Font | StyleParts.Border });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Flags = FontParts.Color, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = -0.2499771111178934, Flags = ColorParts.All } }, AppliedFlags = StyleParts.Font });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });
            // First row stripe: solid light theme color 5 fill, with top and bottom edges still in
            // theme color 1 at tint 0.49998474074526223, the same as in Light22 and Light23.
            differentialFormats.AddDefaultStyle(new CellFormat3() { Fill = new PatternFillStyle() { Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.7999816888943144, Flags = ColorParts.All }, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.7999816888943144, Flags = ColorParts.All }, PatternType = FillPattern.Solid }, Border = new CellBorders { TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.49998474074526223, Flags = ColorParts.All }, PartFlags = BorderParts.All }, BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.49998474074526223, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Top | BorderEdges.Bottom }, AppliedFlags = StyleParts.Fill | StyleParts.Border });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });
            differentialFormats.AddDefaultStyle(new CellFormat3() { Fill = new PatternFillStyle() { Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.7999816888943144, Flags = ColorParts.All }, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.7999816888943144, Flags = ColorParts.All }, PatternType = FillPattern.Solid }, AppliedFlags = StyleParts.Fill });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Flags = FontParts.Color, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = -0.2499771111178934, Flags = ColorParts.All } }, AppliedFlags = StyleParts.Font });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalColumn });
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Flags = FontParts.Color, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = -0.2499771111178934, Flags = ColorParts.All } }, AppliedFlags = StyleParts.Font });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow });
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Flags = FontParts.Color, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = -0.2499771111178934, Flags = ColorParts.All } }, AppliedFlags = StyleParts.Font });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondSubtotalRow });
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Flags = FontParts.Color, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = -0.2499771111178934, Flags = ColorParts.All } }, AppliedFlags = StyleParts.Font });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels });
            // The ten elements returned here take the ten indices appended by this call, which
            // follow the indices of any style built earlier on the same differentialFormats.
            return style;
        }

        /// <summary>
        /// Builds the Light25 definition, identical in structure and tints to Light23 and Light24
        /// but based on theme color 6. Changing the shared layout means editing all three methods
        /// the same way, since each builds its formats inline.
        /// </summary>
        private TableStyleDefinition CreatePivotStyleLight25()
        {
            var style = new TableStyleDefinition
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleLight25"
            };
            // Whole table: darkened theme color 6 text with thin theme color 6 borders on the four
            // outer edges and inner verticals.
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = -0.2499771111178934, Flags = ColorParts.All }, Flags = FontParts.Color }, Border = new CellBorders { EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Vertical, RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All }, LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All }, VerticalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All }, BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All }, TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All } }, AppliedFlags = StyleParts.Font | StyleParts.Border });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Flags = FontParts.Color, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = -0.2499771111178934, Flags = ColorParts.All } }, Border = new CellBorders { BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Bottom }, AppliedFlags = StyleParts.Font | StyleParts.Border });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Flags = FontParts.Color, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = -0.2499771111178934, Flags = ColorParts.All } }, Border = new CellBorders { TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Top }, AppliedFlags = StyleParts.Font | StyleParts.Border });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Flags = FontParts.Color, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = -0.2499771111178934, Flags = ColorParts.All } }, AppliedFlags = StyleParts.Font });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });
            // First row stripe: solid light theme color 6 fill plus theme color 1 top and bottom
            // edges, matching the stripe borders of the other three styles.
            differentialFormats.AddDefaultStyle(new CellFormat3() { Fill = new PatternFillStyle() { Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.7999816888943144, Flags = ColorParts.All }, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.7999816888943144, Flags = ColorParts.All }, PatternType = FillPattern.Solid }, Border = new CellBorders { TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.49998474074526223, Flags = ColorParts.All }, PartFlags = BorderParts.All }, BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.49998474074526223, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Top | BorderEdges.Bottom }, AppliedFlags = StyleParts.Fill | StyleParts.Border });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });
            differentialFormats.AddDefaultStyle(new CellFormat3() { Fill = new PatternFillStyle() { Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.7999816888943144, Flags = ColorParts.All }, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.7999816888943144, Flags = ColorParts.All }, PatternType = FillPattern.Solid }, AppliedFlags = StyleParts.Fill });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Flags = FontParts.Color, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = -0.2499771111178934, Flags = ColorParts.All } }, AppliedFlags = StyleParts.Font });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalColumn });
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Flags = FontParts.Color, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = -0.2499771111178934, Flags = ColorParts.All } }, AppliedFlags = StyleParts.Font });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow });
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Flags = FontParts.Color, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = -0.2499771111178934, Flags = ColorParts.All } }, AppliedFlags = StyleParts.Font });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondSubtotalRow });
            differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Flags = FontParts.Color, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = -0.2499771111178934, Flags = ColorParts.All } }, AppliedFlags = StyleParts.Font });
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels });
            // Returns the Light25 definition. Like the other three methods, each call appends ten
            // new formats, so building it twice leaves two sets of identical formats in
            // differentialFormats.
            return style;
        }
    }
}
