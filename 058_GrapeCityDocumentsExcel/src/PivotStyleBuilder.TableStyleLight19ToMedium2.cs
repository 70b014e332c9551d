/*
 * Builds five built-in table style definitions, one method per style, and each method returns a
 * TableStyleDefinition named after its style. Every method follows the same sequence. It creates a
 * CellFormat3 for one table area, registers it with differentialFormats through AddDefaultStyle,
 * then adds a TableStyleElement2 whose DxfIndex is DefaultStyleCount - 1, so the element points at
 * the format just registered. The differentialFormats collection and the workbook are shared
 * instance state, so each call appends seven formats to that collection, and the
 * register-then-index order inside each step must be kept. The three Light styles differ only in
 * the theme index used for borders and stripes; the two Medium styles add a filled header row and
 * drop the vertical inner border.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Returns a definition with seven elements in this order: whole table, header row, total
        /// row, first column, last column, first row stripe, first column stripe. Borders and
        /// stripe fills all use theme index 7, and every font colour uses theme index 1.
        /// </summary>
        private TableStyleDefinition BuildTableStyleLight19()
        {
            // Each block below appends exactly one element to Elements, so the returned definition
            // holds seven entries in the order the blocks run.
            TableStyleDefinition style = new TableStyleDefinition() { Name = "TableStyleLight19" };
            // The whole-table font sets only a colour. Its Flags name FontParts.Color alone, so
            // unlike the header and total rows this format does not mark bold as specified.
            // AppliedFlags is assigned further down, once the border has been attached.
            CellFormat3 wholeTable = new CellFormat3() { Font = new FontStyle2() { Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color } };
            // All six edges below get the same thin line in theme colour 7, both the outer edges
            // and the inner lines between cells, which gives a full grid.
            CellBorders wholeTableBorders = new CellBorders();
            // Each edge carries PartFlags = BorderParts.All and a colour with ColorParts.All,
            // marking both line style and colour as set on that edge. A fresh ExcelColor is built
            // for each edge rather than one instance being shared.
            wholeTableBorders.TopBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            wholeTableBorders.BottomBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            wholeTableBorders.LeftBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            wholeTableBorders.RightBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            // HorizontalBorder and VerticalBorder are the inside lines of the area, between rows
            // and between columns, separate from the four outer edges set above.
            wholeTableBorders.HorizontalBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            wholeTableBorders.VerticalBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            // EdgeFlags names exactly the six edges assigned above, so the flags and the set edges
            // agree; keep the two in step when adding or removing an edge.
            wholeTableBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal | BorderEdges.Vertical;
            wholeTable.Border = wholeTableBorders;
            // Font and border are the parts this format supplies. No fill is set for the whole
            // table in this style, so colour comes only from the stripe elements.
            wholeTable.AppliedFlags = StyleParts.Font | StyleParts.Border;
            // Registering before DefaultStyleCount is read is what makes the next line correct.
            // Assuming each AddDefaultStyle call appends one entry and raises the count by one, a
            // count of 10 before this call gives the whole-table element DxfIndex 10 and leaves
            // the count at 11.
            this.differentialFormats.AddDefaultStyle(wholeTable);
            // The element links the whole-table area to its format by index alone, so no other
            // format may be registered between the AddDefaultStyle call and this line.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

            // The header font is bold with the same theme colour 1 as the body, and Flags name
            // both Color and Bold so both parts are applied.
            CellFormat3 headerRow = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold } };
            CellBorders headerRowBorders = new CellBorders();
            // The header gets only a bottom edge, a Medium line heavier than the Thin body grid
            // but in the same theme colour 7.
            headerRowBorders.BottomBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Medium,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            headerRowBorders.EdgeFlags = BorderEdges.Bottom;
            headerRow.Border = headerRowBorders;
            headerRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
            // Second registration in this method; with the example count of 10 at the start, the
            // header row element points at index 11.
            this.differentialFormats.AddDefaultStyle(headerRow);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

            // The total row repeats the header's bold theme-1 font, but it is set apart by a line
            // above it instead of below.
            CellFormat3 totalRow = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold } };
            CellBorders totalRowBorders = new CellBorders();
            // A Double top line in theme 7 sits over the total row.
            totalRowBorders.TopBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Double,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            // Only the top edge is specified for the total row; its other edges are not set in
            // this format.
            totalRowBorders.EdgeFlags = BorderEdges.Top;
            totalRow.Border = totalRowBorders;
            totalRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(totalRow);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });

            // First and last columns differ from the body only by bold text. AppliedFlags is set
            // in the initializer because there is no border or fill to attach afterwards.
            CellFormat3 firstColumn = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
            this.differentialFormats.AddDefaultStyle(firstColumn);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });

            // Same settings as firstColumn, but registered as its own format, so in the running
            // example the two elements get distinct indices 13 and 14.
            CellFormat3 lastColumn = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
            this.differentialFormats.AddDefaultStyle(lastColumn);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn });

            // The row stripe is a solid fill with Background and Foreground both set to theme
            // colour 7 at tint 0.799981688894314. In SpreadsheetML a positive tint lightens the
            // base colour, so the band is a pale shade of the border colour. FillParts.All marks
            // the pattern and both colours as set.
            CellFormat3 rowStripe = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };
            this.differentialFormats.AddDefaultStyle(rowStripe);
            // Only FirstRowStripe is defined. No SecondRowStripe element is added, so this style
            // gives a fill to just one of the two alternating bands.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });

            // The column stripe uses the same fill as the row stripe, held in its own format
            // entry.
            CellFormat3 columnStripe = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };
            this.differentialFormats.AddDefaultStyle(columnStripe);
            // Last registration: in the running example the column stripe takes index 16, and
            // DefaultStyleCount ends at 17, seven entries for this one style.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
            // The returned definition holds only indices into differentialFormats, so its elements
            // resolve only against that collection as these calls filled it.
            return style;
        }
        /// <summary>
        /// Same structure and element order as Light19. Every border, header line, total line and
        /// both stripe fills use theme index 8 instead of 7, while fonts stay on theme index 1.
        /// </summary>
        private TableStyleDefinition BuildTableStyleLight20()
        {
            TableStyleDefinition style = new TableStyleDefinition() { Name = "TableStyleLight20" };
            // Font and border parts are combined into one format for the whole table, so a single
            // DxfIndex covers both.
            CellFormat3 wholeTable = new CellFormat3() { Font = new FontStyle2() { Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color } };
            CellBorders wholeTableBorders = new CellBorders();
            // Thin theme-8 lines on all six edges form the body grid, and each edge gets its own
            // ExcelColor instance.
            wholeTableBorders.TopBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            wholeTableBorders.BottomBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            wholeTableBorders.LeftBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            wholeTableBorders.RightBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            wholeTableBorders.HorizontalBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            wholeTableBorders.VerticalBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            // All six edges are flagged, including Vertical. The Medium styles below leave the
            // vertical inner line out.
            wholeTableBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal | BorderEdges.Vertical;
            wholeTable.Border = wholeTableBorders;
            wholeTable.AppliedFlags = StyleParts.Font | StyleParts.Border;
            // Register first, then index: DefaultStyleCount - 1 is read after AddDefaultStyle so
            // that it names this format.
            this.differentialFormats.AddDefaultStyle(wholeTable);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

            CellFormat3 headerRow = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold } };
            CellBorders headerRowBorders = new CellBorders();
            // A Medium bottom edge under the header in theme 8 matches the grid colour but is
            // heavier.
            headerRowBorders.BottomBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Medium,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            headerRowBorders.EdgeFlags = BorderEdges.Bottom;
            headerRow.Border = headerRowBorders;
            headerRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(headerRow);
            // The HeaderRow element points at the header format registered on the line before.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

            CellFormat3 totalRow = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold } };
            CellBorders totalRowBorders = new CellBorders();
            // A Double top line in theme 8 sits above the total row, with no other edge flagged.
            totalRowBorders.TopBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Double,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            totalRowBorders.EdgeFlags = BorderEdges.Top;
            totalRow.Border = totalRowBorders;
            totalRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(totalRow);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });

            // Bold first column, font part only; with no border or fill, the AppliedFlags in the
            // initializer is final.
            CellFormat3 firstColumn = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
            this.differentialFormats.AddDefaultStyle(firstColumn);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });

            // The last column mirrors the first column, but the two are separate objects, so a
            // change to one is not carried to the other.
            CellFormat3 lastColumn = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
            this.differentialFormats.AddDefaultStyle(lastColumn);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn });

            // A solid pale band of theme 8. The tint 0.799981688894314 is shared by all three
            // Light styles and by Medium2's stripes.
            CellFormat3 rowStripe = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };
            this.differentialFormats.AddDefaultStyle(rowStripe);
            // Only FirstRowStripe is filled here; SecondRowStripe is never added.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });

            CellFormat3 columnStripe = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };
            this.differentialFormats.AddDefaultStyle(columnStripe);
            // Seventh and final element; by now the method has appended seven formats to
            // differentialFormats.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
            return style;
        }
        /// <summary>
        /// A third copy of the Light pattern, with theme index 9 on every border and stripe. The
        /// three Light methods share no helper, so a change to their common layout has to be made
        /// in each one.
        /// </summary>
        private TableStyleDefinition BuildTableStyleLight21()
        {
            TableStyleDefinition style = new TableStyleDefinition() { Name = "TableStyleLight21" };
            // The body font colour is theme 1, flagged by Color alone.
            CellFormat3 wholeTable = new CellFormat3() { Font = new FontStyle2() { Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color } };
            CellBorders wholeTableBorders = new CellBorders();
            // Six thin theme-9 edges, outer and inner, each built separately.
            wholeTableBorders.TopBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            wholeTableBorders.BottomBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            wholeTableBorders.LeftBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            wholeTableBorders.RightBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            wholeTableBorders.HorizontalBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            wholeTableBorders.VerticalBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            // Six edge flags for the six edges assigned above.
            wholeTableBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal | BorderEdges.Vertical;
            wholeTable.Border = wholeTableBorders;
            wholeTable.AppliedFlags = StyleParts.Font | StyleParts.Border;
            // The index read on the next line relies on this call having just raised
            // DefaultStyleCount.
            this.differentialFormats.AddDefaultStyle(wholeTable);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

            CellFormat3 headerRow = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold } };
            CellBorders headerRowBorders = new CellBorders();
            // A Medium-weight theme-9 line sits under the header.
            headerRowBorders.BottomBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Medium,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            // Only Bottom is flagged for the header, matching the single edge that was set.
            headerRowBorders.EdgeFlags = BorderEdges.Bottom;
            headerRow.Border = headerRowBorders;
            headerRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(headerRow);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

            CellFormat3 totalRow = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold } };
            CellBorders totalRowBorders = new CellBorders();
            // A Double theme-9 line sits above the totals.
            totalRowBorders.TopBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Double,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            totalRowBorders.EdgeFlags = BorderEdges.Top;
            totalRow.Border = totalRowBorders;
            totalRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(totalRow);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });

            // Bold theme-1 first column, font part only.
            CellFormat3 firstColumn = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
            this.differentialFormats.AddDefaultStyle(firstColumn);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });

            // Bold last column with the same font settings, registered as a separate entry.
            CellFormat3 lastColumn = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
            this.differentialFormats.AddDefaultStyle(lastColumn);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn });

            // A pale solid theme-9 band; Background and Foreground carry the same colour and tint.
            CellFormat3 rowStripe = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };
            this.differentialFormats.AddDefaultStyle(rowStripe);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });

            // The column stripe duplicates the row stripe's fill.
            CellFormat3 columnStripe = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };
            this.differentialFormats.AddDefaultStyle(columnStripe);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
            // Returns the seven-element definition for this style.
            return style;
        }
        /// <summary>
        /// Follows the same seven-step order but changes three things. The whole table has no
        /// vertical inner border, the header row is a solid fill with a differently coloured bold
        /// font instead of a bottom line, and the stripes use theme index 0 with a negative tint.
        /// Borders, the header fill and the total line all use theme index 1, the same index as the
        /// body font.
        /// </summary>
        private TableStyleDefinition BuildTableStyleMedium1()
        {
            TableStyleDefinition style = new TableStyleDefinition() { Name = "TableStyleMedium1" };
            // Body font colour only, theme 1, matching the border colour below.
            CellFormat3 wholeTable = new CellFormat3() { Font = new FontStyle2() { Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color } };
            CellBorders wholeTableBorders = new CellBorders();
            // Thin theme-1 lines. Only five edges are set in this style; no VerticalBorder is
            // assigned.
            wholeTableBorders.TopBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            wholeTableBorders.BottomBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            wholeTableBorders.LeftBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            wholeTableBorders.RightBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            // HorizontalBorder draws the lines between rows; there is no matching line between
            // columns.
            wholeTableBorders.HorizontalBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            // Vertical is absent from EdgeFlags, in line with no VerticalBorder being assigned
            // above. Adding a vertical line would need both the edge and the flag.
            wholeTableBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal;
            wholeTable.Border = wholeTableBorders;
            wholeTable.AppliedFlags = StyleParts.Font | StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(wholeTable);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

            // The header has no border at all, since AppliedFlags is Font | Fill. The bold font
            // uses theme index 0 while the solid fill uses theme index 1, so header text and
            // background take different theme colours.
            CellFormat3 headerRow = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Font | StyleParts.Fill };
            this.differentialFormats.AddDefaultStyle(headerRow);
            // As elsewhere, the element's DxfIndex is read right after registration.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

            // The total row keeps the Light pattern: bold theme-1 font and a double top line.
            CellFormat3 totalRow = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold } };
            CellBorders totalRowBorders = new CellBorders();
            // The Double top border is theme 1, the same colour as the body grid.
            totalRowBorders.TopBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Double,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            totalRowBorders.EdgeFlags = BorderEdges.Top;
            totalRow.Border = totalRowBorders;
            totalRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(totalRow);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });

            // Bold first column in theme 1, which is the header's fill colour, not its text
            // colour.
            CellFormat3 firstColumn = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
            this.differentialFormats.AddDefaultStyle(firstColumn);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });

            // Bold last column with the same settings as the first column, registered separately.
            CellFormat3 lastColumn = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
            this.differentialFormats.AddDefaultStyle(lastColumn);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn });

            // The stripe fill uses theme index 0 with tint -0.149998474074526. In SpreadsheetML a
            // negative tint darkens the base colour, so unlike the Light styles this band is a
            // darkened shade rather than a lightened one.
            CellFormat3 rowStripe = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };
            this.differentialFormats.AddDefaultStyle(rowStripe);
            // Only the first row stripe is filled; no element is added for the alternate bands.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });

            // The column stripe repeats the darkened theme-0 fill.
            CellFormat3 columnStripe = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };
            this.differentialFormats.AddDefaultStyle(columnStripe);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
            // Returns the seven-element Medium1 definition.
            return style;
        }
        /// <summary>
        /// Same layout as Medium1: a five-edge body border, a filled header, a double-lined total
        /// row, and first stripes only. Theme index 4 is used throughout, with tints separating the
        /// light border (0.399975585192419) from the paler stripes (0.799981688894314) and from the
        /// untinted header fill and total line.
        /// </summary>
        private TableStyleDefinition BuildTableStyleMedium2()
        {
            TableStyleDefinition style = new TableStyleDefinition() { Name = "TableStyleMedium2" };
            // Body font is theme 1, colour part only.
            CellFormat3 wholeTable = new CellFormat3() { Font = new FontStyle2() { Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color } };
            CellBorders wholeTableBorders = new CellBorders();
            // The border colour is theme 4 with a positive tint of 0.399975585192419. It is
            // lighter than the untinted theme 4 of the header fill and total line, but darker than
            // the stripe tint of 0.799981688894314.
            wholeTableBorders.TopBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            wholeTableBorders.BottomBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            wholeTableBorders.LeftBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            wholeTableBorders.RightBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            // The horizontal inner line between rows uses the same tinted theme 4.
            wholeTableBorders.HorizontalBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            // Five edges are flagged, with Vertical left out as in Medium1.
            wholeTableBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal;
            wholeTable.Border = wholeTableBorders;
            wholeTable.AppliedFlags = StyleParts.Font | StyleParts.Border;
            // Register, then read DefaultStyleCount - 1 for the whole-table element.
            this.differentialFormats.AddDefaultStyle(wholeTable);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

            // Header: bold theme-0 text on a solid, untinted theme-4 fill, with Font | Fill
            // applied and no border.
            CellFormat3 headerRow = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Font | StyleParts.Fill };
            this.differentialFormats.AddDefaultStyle(headerRow);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

            // The total row font is bold theme 1, like the body text.
            CellFormat3 totalRow = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold } };
            CellBorders totalRowBorders = new CellBorders();
            // The Double top line is theme 4 with tint 0, the full header fill colour rather than
            // the lighter tinted grid colour.
            totalRowBorders.TopBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Double,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            // The top edge is the only one specified for the total row.
            totalRowBorders.EdgeFlags = BorderEdges.Top;
            totalRow.Border = totalRowBorders;
            totalRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(totalRow);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });

            // Bold first column, font part only.
            CellFormat3 firstColumn = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
            this.differentialFormats.AddDefaultStyle(firstColumn);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });

            // Bold last column, font part only, in a separate format entry.
            CellFormat3 lastColumn = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
            this.differentialFormats.AddDefaultStyle(lastColumn);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn });

            // A solid theme-4 stripe at tint 0.799981688894314, the palest of the three theme-4
            // shades used in this method.
            CellFormat3 rowStripe = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };
            this.differentialFormats.AddDefaultStyle(rowStripe);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });

            // The column stripe uses the same pale fill as the row stripe.
            CellFormat3 columnStripe = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };
            this.differentialFormats.AddDefaultStyle(columnStripe);
            // Seventh registration of this method: if DefaultStyleCount was 20 when the method
            // began, this element takes index 26 and the count ends at 27.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
            // Returns the Medium2 definition; its elements are only valid against the
            // differentialFormats entries added above.
            return style;
        }
    }
}
