/*
 * Builds five named table style definitions, TableStyleMedium12 through TableStyleMedium16, and
 * registers each style's cell formats in the shared differentialFormats store. Every builder
 * handles each element in three steps. It composes a CellFormat3 from theme colors, font, fill and
 * border parts, passes it to differentialFormats.AddDefaultStyle, and then adds a
 * TableStyleElement2 to Style.Elements whose DxfIndex is DefaultStyleCount - 1, which ties the
 * element to the format just registered. Each builder adds seven elements in the same order: whole
 * table, header row, total row, first column, last column, first row stripe and first column
 * stripe. Because every index is read from the store's count right after a registration, the
 * register-then-read order inside each block must be kept, and each call adds seven more formats
 * to the shared store.
 */
using System.Linq;
namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        #region TableStyleMedium12
        /// <summary>
        /// Returns a new TableStyleDefinition on each call, made of the seven elements below. The
        /// Medium12, Medium13 and Medium14 builders are identical except for their fill color: they
        /// use theme color index 7, 8 and 9. Keeping the three in step therefore means editing all
        /// of them the same way. This method reads and changes the class's differentialFormats
        /// field and passes the class's workbook field to every element it creates.
        /// </summary>
        private TableStyleDefinition BuildTableStyleMedium12()
        {
            // The Name string is only assigned here and nothing in the method checks it; each
            // builder in this file sets it to "TableStyleMedium" followed by the number in its own
            // method name.
            var Style = new TableStyleDefinition() { Name = "TableStyleMedium12" };

            // Body format: a theme 1 font color with tint 0, and a solid fill of theme 7 at tint
            // 0.7999. Borders are thin theme 0 lines on the inner horizontal and vertical edges
            // only, since EdgeFlags names just those two. In the OOXML tint scale from -1 to 1,
            // positive values move a theme color toward white, so this fill is a strongly
            // lightened shade. Foreground and Background carry the same color, so the solid fill
            // has one shade. AppliedFlags lists Font, Fill and Border, matching the three parts
            // that are set, and FontParts.Color marks color as the only font property given.
            var WholeTable = new CellFormat3() { Font = new FontStyle2() { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All, }, Flags = FontParts.Color }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All, }, Flags = FillParts.All}, Border = new CellBorders { HorizontalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, PartFlags = BorderParts.All, }, VerticalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, PartFlags = BorderParts.All, }, EdgeFlags = BorderEdges.Horizontal | BorderEdges.Vertical}, AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border, };
            // This local is reassigned before every Elements.Add that follows, so each element
            // takes the type set just above it. Moving an assignment below its Add would label
            // that element with the previous block's type, and two elements would then share one
            // type.
            TableStyleElementType tableStyleElementType = TableStyleElementType.WholeTable;
            // The format has to be registered before DefaultStyleCount is read on the next line,
            // because that line derives this format's index from the count the call leaves behind.
            differentialFormats.AddDefaultStyle(WholeTable);
            // DxfIndex = DefaultStyleCount - 1 points at the format registered one line above. For
            // example, if the count is 20 after AddDefaultStyle, the element refers to entry 19.
            // Registering any other format between these two lines would make the element point at
            // that format instead.
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // Header format: a bold theme 0 font, a solid fill of theme 7 at tint 0.0, and a thick
            // theme 0 line on the bottom edge only. Tint 0.0 gives the unlightened accent, unlike
            // the body's 0.7999. The font Flags combine Color and Bold because both are set, and
            // AppliedFlags names all three parts.
            var HeaderRow = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.0, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.0, Flags = ColorParts.All, }, Flags = FillParts.All}, Border = new CellBorders { BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thick, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, PartFlags = BorderParts.All, }, EdgeFlags = BorderEdges.Bottom}, AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border, };
            tableStyleElementType = TableStyleElementType.HeaderRow;
            differentialFormats.AddDefaultStyle(HeaderRow);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // Matches the header format in font and fill. The thick theme 0 line sits on the top
            // edge instead, set through TopBorder and named by BorderEdges.Top, so it is drawn
            // between the body rows and this row.
            var TotalRow = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.0, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.0, Flags = ColorParts.All, }, Flags = FillParts.All}, Border = new CellBorders { TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thick, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, PartFlags = BorderParts.All, }, EdgeFlags = BorderEdges.Top}, AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border, };
            tableStyleElementType = TableStyleElementType.TotalRow;
            differentialFormats.AddDefaultStyle(TotalRow);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // Uses the same bold theme 0 font and full-strength theme 7 fill as the header. No
            // Border is set, and AppliedFlags leaves out StyleParts.Border, so this element
            // carries only a font and a fill.
            var FirstColumn = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.0, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.0, Flags = ColorParts.All, }, Flags = FillParts.All}, AppliedFlags = StyleParts.Font | StyleParts.Fill };
            tableStyleElementType = TableStyleElementType.FirstColumn;
            differentialFormats.AddDefaultStyle(FirstColumn);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // Has the same content as FirstColumn, but it is a separate CellFormat3 instance. It
            // goes through its own AddDefaultStyle call and gets its own index rather than reusing
            // the first column's entry.
            var LastColumn = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.0, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.0, Flags = ColorParts.All, }, Flags = FillParts.All}, AppliedFlags = StyleParts.Font | StyleParts.Fill };
            tableStyleElementType = TableStyleElementType.LastColumn;
            differentialFormats.AddDefaultStyle(LastColumn);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // Row stripe format sets only a fill: theme 7 at tint 0.5999. On the OOXML tint scale
            // that is lightened less than the body's 0.7999, so the stripe is a darker shade than
            // the body. AppliedFlags is Fill alone, and no font or border is given.
            var FirstRowStripe = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All, }, Flags = FillParts.All}, AppliedFlags = StyleParts.Fill };
            tableStyleElementType = TableStyleElementType.FirstRowStripe;
            differentialFormats.AddDefaultStyle(FirstRowStripe);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // Same fill as the row stripe, theme 7 at tint 0.5999, set on a new instance that is
            // registered separately and gets its own index.
            var FirstColumnStripe = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All, }, Flags = FillParts.All}, AppliedFlags = StyleParts.Fill };
            tableStyleElementType = TableStyleElementType.FirstColumnStripe;
            differentialFormats.AddDefaultStyle(FirstColumnStripe);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // By this point Style holds seven elements. differentialFormats has received seven new
            // formats in the same order, and each element's DxfIndex refers to the format built in
            // its own block.
            return Style;
        }
        #endregion



        #region TableStyleMedium13
        /// <summary>
        /// Same layout as BuildTableStyleMedium12, with theme color index 8 in place of 7 in every
        /// fill. Fonts keep theme 0 or 1 and borders keep theme 0, and the method follows the same
        /// register-then-index order for its seven elements.
        /// </summary>
        private TableStyleDefinition BuildTableStyleMedium13()
        {
            var Style = new TableStyleDefinition() { Name = "TableStyleMedium13" };

            // Body fill is theme 8 at tint 0.7999. The thin theme 0 inner horizontal and vertical
            // borders and the theme 1 font color are the same as in Medium12.
            var WholeTable = new CellFormat3() { Font = new FontStyle2() { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All, }, Flags = FontParts.Color }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All, }, Flags = FillParts.All}, Border = new CellBorders { HorizontalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, PartFlags = BorderParts.All, }, VerticalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, PartFlags = BorderParts.All, }, EdgeFlags = BorderEdges.Horizontal | BorderEdges.Vertical}, AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border, };
            TableStyleElementType tableStyleElementType = TableStyleElementType.WholeTable;
            differentialFormats.AddDefaultStyle(WholeTable);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // Header uses theme 8 at tint 0.0 for both fill colors, a bold theme 0 font and a
            // thick theme 0 bottom line, named by BorderEdges.Bottom.
            var HeaderRow = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All, }, Flags = FillParts.All}, Border = new CellBorders { BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thick, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, PartFlags = BorderParts.All, }, EdgeFlags = BorderEdges.Bottom}, AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border, };
            tableStyleElementType = TableStyleElementType.HeaderRow;
            differentialFormats.AddDefaultStyle(HeaderRow);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // Total row matches the header here except that its thick theme 0 line is on the top
            // edge.
            var TotalRow = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All, }, Flags = FillParts.All}, Border = new CellBorders { TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thick, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, PartFlags = BorderParts.All, }, EdgeFlags = BorderEdges.Top}, AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border, };
            tableStyleElementType = TableStyleElementType.TotalRow;
            differentialFormats.AddDefaultStyle(TotalRow);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // First column sets font and fill only. AppliedFlags omits Border, as in the other two
            // accent-colored builders.
            var FirstColumn = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All, }, Flags = FillParts.All}, AppliedFlags = StyleParts.Font | StyleParts.Fill };
            tableStyleElementType = TableStyleElementType.FirstColumn;
            differentialFormats.AddDefaultStyle(FirstColumn);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            var LastColumn = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All, }, Flags = FillParts.All}, AppliedFlags = StyleParts.Font | StyleParts.Fill };
            tableStyleElementType = TableStyleElementType.LastColumn;
            differentialFormats.AddDefaultStyle(LastColumn);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // Stripe fill is theme 8 at tint 0.5999, lightened less than the 0.7999 body fill and
            // so darker.
            var FirstRowStripe = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All, }, Flags = FillParts.All}, AppliedFlags = StyleParts.Fill };
            tableStyleElementType = TableStyleElementType.FirstRowStripe;
            differentialFormats.AddDefaultStyle(FirstRowStripe);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            var FirstColumnStripe = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All, }, Flags = FillParts.All}, AppliedFlags = StyleParts.Fill };
            tableStyleElementType = TableStyleElementType.FirstColumnStripe;
            differentialFormats.AddDefaultStyle(FirstColumnStripe);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // Returns the seven-element definition. Each DxfIndex stays valid only as long as the
            // entries registered by this call keep their positions in differentialFormats.
            return Style;
        }
        #endregion



        #region TableStyleMedium14
        /// <summary>
        /// Same layout as BuildTableStyleMedium12, with theme color index 9 in every fill; all
        /// fonts, borders and tints are unchanged.
        /// </summary>
        private TableStyleDefinition BuildTableStyleMedium14()
        {
            var Style = new TableStyleDefinition() { Name = "TableStyleMedium14" };

            // Body fill is theme 9 at tint 0.7999, with the same thin theme 0 inner lines and
            // theme 1 font color as the other accent builders.
            var WholeTable = new CellFormat3() { Font = new FontStyle2() { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All, }, Flags = FontParts.Color }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All, }, Flags = FillParts.All}, Border = new CellBorders { HorizontalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, PartFlags = BorderParts.All, }, VerticalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, PartFlags = BorderParts.All, }, EdgeFlags = BorderEdges.Horizontal | BorderEdges.Vertical}, AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border, };
            TableStyleElementType tableStyleElementType = TableStyleElementType.WholeTable;
            differentialFormats.AddDefaultStyle(WholeTable);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // Header uses full-strength theme 9, a bold theme 0 font and a thick theme 0 bottom
            // line.
            var HeaderRow = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.0, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.0, Flags = ColorParts.All, }, Flags = FillParts.All}, Border = new CellBorders { BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thick, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, PartFlags = BorderParts.All, }, EdgeFlags = BorderEdges.Bottom}, AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border, };
            tableStyleElementType = TableStyleElementType.HeaderRow;
            differentialFormats.AddDefaultStyle(HeaderRow);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // Total row matches the header except that its thick theme 0 line is on the top edge.
            var TotalRow = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.0, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.0, Flags = ColorParts.All, }, Flags = FillParts.All}, Border = new CellBorders { TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thick, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, PartFlags = BorderParts.All, }, EdgeFlags = BorderEdges.Top}, AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border, };
            tableStyleElementType = TableStyleElementType.TotalRow;
            differentialFormats.AddDefaultStyle(TotalRow);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // First column carries font and fill only, in theme 9 at tint 0.0.
            var FirstColumn = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.0, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.0, Flags = ColorParts.All, }, Flags = FillParts.All}, AppliedFlags = StyleParts.Font | StyleParts.Fill };
            tableStyleElementType = TableStyleElementType.FirstColumn;
            differentialFormats.AddDefaultStyle(FirstColumn);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            var LastColumn = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.0, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.0, Flags = ColorParts.All, }, Flags = FillParts.All}, AppliedFlags = StyleParts.Font | StyleParts.Fill };
            tableStyleElementType = TableStyleElementType.LastColumn;
            differentialFormats.AddDefaultStyle(LastColumn);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // Stripe fill is theme 9 at tint 0.5999, darker than the 0.7999 body.
            var FirstRowStripe = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All, }, Flags = FillParts.All}, AppliedFlags = StyleParts.Fill };
            tableStyleElementType = TableStyleElementType.FirstRowStripe;
            differentialFormats.AddDefaultStyle(FirstRowStripe);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            var FirstColumnStripe = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All, }, Flags = FillParts.All}, AppliedFlags = StyleParts.Fill };
            tableStyleElementType = TableStyleElementType.FirstColumnStripe;
            differentialFormats.AddDefaultStyle(FirstColumnStripe);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // Returns the definition; differentialFormats now holds seven more formats than before
            // this call.
            return Style;
        }
        #endregion



        #region TableStyleMedium15
        /// <summary>
        /// Builds a style of a different kind from Medium12 to Medium14. The body has no fill, only
        /// a theme 1 font and a grid of theme 1 borders. The total row has just a double top line,
        /// and the stripes use a darkened theme 0 instead of a lightened accent.
        /// </summary>
        private TableStyleDefinition BuildTableStyleMedium15()
        {
            var Style = new TableStyleDefinition() { Name = "TableStyleMedium15" };

            // Six border edges are set, and all six are named in EdgeFlags: medium top and bottom
            // outer lines, thin left and right outer lines, and thin inner horizontal and vertical
            // lines, all in theme 1. There is no Fill part, so AppliedFlags is Font and Border
            // only.
            var WholeTable = new CellFormat3() { Font = new FontStyle2() { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All, }, Flags = FontParts.Color }, Border = new CellBorders { TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All, }, PartFlags = BorderParts.All, }, BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All, }, PartFlags = BorderParts.All, }, LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All, }, PartFlags = BorderParts.All, }, RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All, }, PartFlags = BorderParts.All, }, HorizontalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All, }, PartFlags = BorderParts.All, }, VerticalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All, }, PartFlags = BorderParts.All, }, EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal | BorderEdges.Vertical}, AppliedFlags = StyleParts.Font | StyleParts.Border, };
            TableStyleElementType tableStyleElementType = TableStyleElementType.WholeTable;
            differentialFormats.AddDefaultStyle(WholeTable);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // Header fill uses theme 1 at tint 0, the same color as the body font and borders,
            // with a bold theme 0 font on it. The bottom line is medium theme 1, matching the
            // weight of the body's outer top and bottom edges.
            var HeaderRow = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All, }, Flags = FillParts.All}, Border = new CellBorders { BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All, }, PartFlags = BorderParts.All, }, EdgeFlags = BorderEdges.Bottom}, AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border, };
            tableStyleElementType = TableStyleElementType.HeaderRow;
            differentialFormats.AddDefaultStyle(HeaderRow);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // Unlike Medium12 to Medium14, the total row sets no font or fill. It has only a
            // double theme 1 line on its top edge, and AppliedFlags is Border alone.
            var TotalRow = new CellFormat3() { Border = new CellBorders { TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Double, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All, }, PartFlags = BorderParts.All, }, EdgeFlags = BorderEdges.Top}, AppliedFlags = StyleParts.Border, };
            tableStyleElementType = TableStyleElementType.TotalRow;
            differentialFormats.AddDefaultStyle(TotalRow);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // First column uses the header's theme 1 fill and bold theme 0 font, with no border.
            // AppliedFlags is Font and Fill.
            var FirstColumn = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All, }, Flags = FillParts.All}, AppliedFlags = StyleParts.Font | StyleParts.Fill };
            tableStyleElementType = TableStyleElementType.FirstColumn;
            differentialFormats.AddDefaultStyle(FirstColumn);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // Same content as FirstColumn, registered as its own format with its own index.
            var LastColumn = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All, }, Flags = FillParts.All}, AppliedFlags = StyleParts.Font | StyleParts.Fill };
            tableStyleElementType = TableStyleElementType.LastColumn;
            differentialFormats.AddDefaultStyle(LastColumn);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // Stripe fill uses theme 0 with a negative tint of -0.1499. On the OOXML tint scale,
            // negative values darken, here lowering luminance by about 15 percent. Both fill
            // colors carry the same value.
            var FirstRowStripe = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All, }, Flags = FillParts.All}, AppliedFlags = StyleParts.Fill };
            tableStyleElementType = TableStyleElementType.FirstRowStripe;
            differentialFormats.AddDefaultStyle(FirstRowStripe);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // Same darkened theme 0 fill as the row stripe, built and registered as a separate
            // format.
            var FirstColumnStripe = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All, }, Flags = FillParts.All}, AppliedFlags = StyleParts.Fill };
            tableStyleElementType = TableStyleElementType.FirstColumnStripe;
            differentialFormats.AddDefaultStyle(FirstColumnStripe);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // Returns the seven-element definition, ordered the same way as in the other builders.
            return Style;
        }
        #endregion



        #region TableStyleMedium16
        /// <summary>
        /// Shares its total row and stripe formats exactly with Medium15. It differs in a body
        /// border cut down to medium top and bottom lines, and in header and column fills of theme
        /// 4 instead of theme 1.
        /// </summary>
        private TableStyleDefinition BuildTableStyleMedium16()
        {
            var Style = new TableStyleDefinition() { Name = "TableStyleMedium16" };

            // Only TopBorder and BottomBorder are set, and EdgeFlags names just Top and Bottom.
            // This body therefore has no left, right or inner lines, unlike the six edges in
            // Medium15. AppliedFlags is Font and Border, because no fill is given.
            var WholeTable = new CellFormat3() { Font = new FontStyle2() { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All, }, Flags = FontParts.Color }, Border = new CellBorders { TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All, }, PartFlags = BorderParts.All, }, BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All, }, PartFlags = BorderParts.All, }, EdgeFlags = BorderEdges.Top | BorderEdges.Bottom}, AppliedFlags = StyleParts.Font | StyleParts.Border, };
            TableStyleElementType tableStyleElementType = TableStyleElementType.WholeTable;
            differentialFormats.AddDefaultStyle(WholeTable);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // Header fill is theme 4 at tint 0 with a bold theme 0 font. The bottom line is medium
            // theme 1, so the border color stays theme 1 even though the fill color changes.
            var HeaderRow = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.0, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.0, Flags = ColorParts.All, }, Flags = FillParts.All}, Border = new CellBorders { BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All, }, PartFlags = BorderParts.All, }, EdgeFlags = BorderEdges.Bottom}, AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border, };
            tableStyleElementType = TableStyleElementType.HeaderRow;
            differentialFormats.AddDefaultStyle(HeaderRow);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // Total row has only a double theme 1 top line, the same as in Medium15.
            var TotalRow = new CellFormat3() { Border = new CellBorders { TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Double, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All, }, PartFlags = BorderParts.All, }, EdgeFlags = BorderEdges.Top}, AppliedFlags = StyleParts.Border, };
            tableStyleElementType = TableStyleElementType.TotalRow;
            differentialFormats.AddDefaultStyle(TotalRow);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // First column uses the theme 4 fill and bold theme 0 font, with no border part.
            var FirstColumn = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.0, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.0, Flags = ColorParts.All, }, Flags = FillParts.All}, AppliedFlags = StyleParts.Font | StyleParts.Fill };
            tableStyleElementType = TableStyleElementType.FirstColumn;
            differentialFormats.AddDefaultStyle(FirstColumn);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // Same content as FirstColumn, stored as a separate registered format.
            var LastColumn = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All, }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.0, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.0, Flags = ColorParts.All, }, Flags = FillParts.All}, AppliedFlags = StyleParts.Font | StyleParts.Fill };
            tableStyleElementType = TableStyleElementType.LastColumn;
            differentialFormats.AddDefaultStyle(LastColumn);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // Stripe fill is theme 0 at tint -0.1499, darkened as in Medium15.
            var FirstRowStripe = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All, }, Flags = FillParts.All}, AppliedFlags = StyleParts.Fill };
            tableStyleElementType = TableStyleElementType.FirstRowStripe;
            differentialFormats.AddDefaultStyle(FirstRowStripe);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            var FirstColumnStripe = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All, }, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All, }, Flags = FillParts.All}, AppliedFlags = StyleParts.Fill };
            tableStyleElementType = TableStyleElementType.FirstColumnStripe;
            differentialFormats.AddDefaultStyle(FirstColumnStripe);
            Style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = tableStyleElementType });

            // Returns the last definition in this file. Like the others, each call adds seven new
            // formats to differentialFormats.
            return Style;
        }
        #endregion
    }
}
