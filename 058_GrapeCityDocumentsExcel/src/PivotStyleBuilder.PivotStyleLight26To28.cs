/*
 * Builds three pivot table style definitions that share one layout and differ only in the theme
 * color slot they draw from: 7, 8 and 9. Each method creates a named TableStyleDefinition. For
 * each styled area it then builds a differential cell format, appends that format to the builder's
 * shared differentialFormats collection, and adds an element whose DxfIndex points back at it. The
 * add-then-read order is required, because each index is taken from the collection's count right
 * after the append. The indices these elements get therefore depend on how many formats the
 * collection already held. Each method appends ten formats and ten elements in a fixed order and
 * returns the definition.
 */
using GrapeCity.Documents.Excel;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// 表格样式库。
    /// </summary>
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// 生成PivotStyleLight26类型的样式
        /// </summary>
        private TableStyleDefinition CreatePivotStyleLight26()
        {
            // The definition is a pivot style whose own row-stripe flag is off; the stripe
            // elements added below are still stored in it, so changing stripe visuals means
            // editing those elements, not this flag.
            var style = new TableStyleDefinition
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleLight26"
            };
            // The font color is theme slot 7 with a tint of about -0.25, which in SpreadsheetML
            // tint terms darkens the theme color by roughly a quarter; every font color in this
            // method repeats this exact pair, so all styled text shares one shade.
            var wholeTable = new CellFormat3
            {
                Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FontParts.Color }
            };
            // EdgeFlags lists the four outer edges plus Vertical but no horizontal interior edge,
            // so thin inner lines separate columns while rows get no interior lines from this
            // element; each flagged edge has its own thin BorderEdge at the untinted theme 7
            // color.
            wholeTable.Border = new CellBorders
            {
                EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Vertical,
                TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                VerticalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }
            };
            // Fill is left out of AppliedFlags, so the whole-table area contributes only font
            // color and borders; adding a fill to this format would also need StyleParts.Fill here
            // for the flags to match the content.
            wholeTable.AppliedFlags = StyleParts.Font | StyleParts.Border;
            // The format has to be appended before the element is built, because the element's
            // index is read from the collection count.
            this.differentialFormats.AddDefaultStyle(wholeTable);
            // DefaultStyleCount - 1 is the position of the format just appended, which relies on
            // AddDefaultStyle adding exactly one entry; for example, with 40 entries already
            // present, wholeTable lands at 40, the count becomes 41 and DxfIndex is 41 - 1 = 40.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

            // The header row repeats the whole-table font color exactly, so only its border sets
            // it apart.
            var headerRow = new CellFormat3
            {
                Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FontParts.Color }
            };
            // Only the Bottom edge is flagged, giving the header a single thin rule in
            // full-strength theme 7 that separates it from the data rows.
            headerRow.Border = new CellBorders
            {
                BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Bottom
            };
            headerRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(headerRow);
            // Continuing the example, the header format takes index 41 and the count becomes 42.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

            // The total row mirrors the header: the same font color and one thin rule, on the
            // opposite side.
            var totalRow = new CellFormat3
            {
                Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FontParts.Color }
            };
            // Only the Top edge is flagged, so the rule sits above the totals, matching the
            // header's rule below it.
            totalRow.Border = new CellBorders
            {
                TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Top
            };
            totalRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(totalRow);
            // In the example, the total row format gets index 42.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });

            // The FirstColumn format is built inline with only a font color and AppliedFlags Font,
            // with no border or fill; because it is never held in a variable, the element's
            // DxfIndex is the only way back to it.
            this.differentialFormats.AddDefaultStyle(new CellFormat3 { Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FontParts.Color }, AppliedFlags = StyleParts.Font });
            // In the example this element's DxfIndex is 43.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });

            // The stripe fill is solid, with foreground and background both at theme 7 tinted by
            // about +0.8, a strongly lightened form of the accent; the two colors are identical,
            // so the band has the same color whichever of them a reader takes.
            var rowStripe = new CellFormat3
            {
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All }
            };
            // Stripe borders use theme slot 1 rather than 7, lightened by about half, on the top
            // and bottom edges only, so each striped row is framed by neutral horizontal lines;
            // this slot stays 1 in all three methods.
            rowStripe.Border = new CellBorders
            {
                TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Top | BorderEdges.Bottom
            };
            // Font is not flagged, so this stripe format supplies no text color of its own.
            rowStripe.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(rowStripe);
            // In the example the row stripe takes index 44.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });

            // The column stripe uses the same fill as the row stripe but has no borders and flags
            // only Fill, so column bands are shaded without added lines; in the example it takes
            // index 45.
            this.differentialFormats.AddDefaultStyle(new CellFormat3 { Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill });
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });

            // Each of the remaining four elements gets its own freshly built font-only format
            // rather than sharing one index. The collection therefore grows by four more entries
            // holding identical content.
            this.differentialFormats.AddDefaultStyle(new CellFormat3 { Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FontParts.Color }, AppliedFlags = StyleParts.Font });
            // FirstSubtotalColumn takes index 46 in the example.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalColumn });

            this.differentialFormats.AddDefaultStyle(new CellFormat3 { Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FontParts.Color }, AppliedFlags = StyleParts.Font });
            // FirstSubtotalRow takes index 47 in the example.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow });

            this.differentialFormats.AddDefaultStyle(new CellFormat3 { Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FontParts.Color }, AppliedFlags = StyleParts.Font });
            // SecondSubtotalRow takes index 48 in the example.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondSubtotalRow });

            this.differentialFormats.AddDefaultStyle(new CellFormat3 { Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FontParts.Color }, AppliedFlags = StyleParts.Font });
            // PageFieldLabels is added last at index 49, leaving the count at 50 after ten
            // appends.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels });

            // The formats are already in the shared collection when the definition is returned, so
            // those ten entries stay appended even if the caller discards the result.
            return style;
        }
        /// <summary>
        /// 生成PivotStyleLight27类型的样式
        /// </summary>
        private TableStyleDefinition CreatePivotStyleLight27()
        {
            // The layout, element order and tints are the same as in CreatePivotStyleLight26; only
            // the name and theme slot 8 in place of 7 differ, so edits to one method usually need
            // mirroring in the others.
            var style = new TableStyleDefinition
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleLight27"
            };
            // The font color is theme slot 8 with the same roughly quarter darkening tint used by
            // every font in this method.
            var wholeTable = new CellFormat3
            {
                Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FontParts.Color }
            };
            // The edge set matches Light26: four outer edges plus interior vertical lines, all
            // thin and at the untinted theme 8 color.
            wholeTable.Border = new CellBorders
            {
                EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Vertical,
                TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                VerticalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }
            };
            wholeTable.AppliedFlags = StyleParts.Font | StyleParts.Border;
            // This appends to the same collection the other methods use, so indices continue from
            // wherever earlier calls left the count.
            this.differentialFormats.AddDefaultStyle(wholeTable);
            // If Light26 ran first on a collection that started at 40, the count is now 51 and
            // this element gets DxfIndex 50.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

            var headerRow = new CellFormat3
            {
                Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FontParts.Color }
            };
            headerRow.Border = new CellBorders
            {
                BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Bottom
            };
            headerRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(headerRow);
            // Continuing that example, the header element here gets 51.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

            var totalRow = new CellFormat3
            {
                Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FontParts.Color }
            };
            totalRow.Border = new CellBorders
            {
                TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Top
            };
            totalRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(totalRow);
            // The total row element gets 52 in that example.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });

            this.differentialFormats.AddDefaultStyle(new CellFormat3 { Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FontParts.Color }, AppliedFlags = StyleParts.Font });
            // FirstColumn again carries only the darkened theme 8 font color; in the example its
            // index is 53.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });

            // The stripe fill lightens theme 8 by the same +0.8 tint, again with matching
            // foreground and background.
            var rowStripe = new CellFormat3
            {
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All }
            };
            // Stripe borders stay on theme slot 1 rather than following slot 8, so stripe lines
            // look the same in all three styles while the fill color changes.
            rowStripe.Border = new CellBorders
            {
                TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Top | BorderEdges.Bottom
            };
            rowStripe.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(rowStripe);
            // In the example the row stripe element gets index 54.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });

            this.differentialFormats.AddDefaultStyle(new CellFormat3 { Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill });
            // The column stripe gets 55 in the example, with fill only and no borders.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });

            this.differentialFormats.AddDefaultStyle(new CellFormat3 { Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FontParts.Color }, AppliedFlags = StyleParts.Font });
            // Like Light26, each of the last four elements gets its own identical font-only
            // format, taking 56 through 59 in the example.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalColumn });

            this.differentialFormats.AddDefaultStyle(new CellFormat3 { Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FontParts.Color }, AppliedFlags = StyleParts.Font });
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow });

            this.differentialFormats.AddDefaultStyle(new CellFormat3 { Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FontParts.Color }, AppliedFlags = StyleParts.Font });
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondSubtotalRow });

            this.differentialFormats.AddDefaultStyle(new CellFormat3 { Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FontParts.Color }, AppliedFlags = StyleParts.Font });
            // PageFieldLabels at 59 closes this method's ten appends, leaving the count at 60.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels });

            // The returned definition refers to the collection only through the DxfIndex values,
            // so those entries must not be removed or reordered later.
            return style;
        }
        /// <summary>
        /// 生成PivotStyleLight28类型的样式
        /// </summary>
        private TableStyleDefinition CreatePivotStyleLight28()
        {
            // This is the third copy of the shared layout, using theme slot 9; the row-stripe flag
            // is again switched off.
            var style = new TableStyleDefinition
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleLight28"
            };
            // The font color is theme slot 9 with the same darkening tint as the other two styles.
            var wholeTable = new CellFormat3
            {
                Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FontParts.Color }
            };
            // The same four outer edges plus interior verticals are drawn, here at the untinted
            // theme 9 color.
            wholeTable.Border = new CellBorders
            {
                EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Vertical,
                TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                VerticalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }
            };
            wholeTable.AppliedFlags = StyleParts.Font | StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(wholeTable);
            // Continuing the running example after Light26 and Light27, the count reaches 61 and
            // this element gets DxfIndex 60.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

            var headerRow = new CellFormat3
            {
                Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FontParts.Color }
            };
            // The header again has only a bottom rule, in full-strength theme 9.
            headerRow.Border = new CellBorders
            {
                BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Bottom
            };
            headerRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(headerRow);
            // The header takes index 61 in the example.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

            var totalRow = new CellFormat3
            {
                Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FontParts.Color }
            };
            // The total row has only a top rule, mirroring the header.
            totalRow.Border = new CellBorders
            {
                TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Top
            };
            totalRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(totalRow);
            // The total row element takes 62 in the example.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });

            this.differentialFormats.AddDefaultStyle(new CellFormat3 { Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FontParts.Color }, AppliedFlags = StyleParts.Font });
            // The font-only FirstColumn format takes 63 in the example.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });

            // The solid stripe fill lightens theme 9 by about +0.8 for both colors.
            var rowStripe = new CellFormat3
            {
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All }
            };
            // The stripe lines stay on neutral theme slot 1, lightened by about half, unlike the
            // theme 9 accents around them.
            rowStripe.Border = new CellBorders
            {
                TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Top | BorderEdges.Bottom
            };
            rowStripe.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(rowStripe);
            // The row stripe takes 64 in the example.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });

            this.differentialFormats.AddDefaultStyle(new CellFormat3 { Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill });
            // The border-less column stripe takes 65 in the example.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });

            this.differentialFormats.AddDefaultStyle(new CellFormat3 { Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FontParts.Color }, AppliedFlags = StyleParts.Font });
            // The four trailing font-only elements take 66 through 69, each backed by its own
            // appended entry.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalColumn });

            this.differentialFormats.AddDefaultStyle(new CellFormat3 { Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FontParts.Color }, AppliedFlags = StyleParts.Font });
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow });

            this.differentialFormats.AddDefaultStyle(new CellFormat3 { Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FontParts.Color }, AppliedFlags = StyleParts.Font });
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondSubtotalRow });

            this.differentialFormats.AddDefaultStyle(new CellFormat3 { Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FontParts.Color }, AppliedFlags = StyleParts.Font });
            // PageFieldLabels at 69 ends the method, leaving the count at 70 after the three
            // styles have added thirty entries in all.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels });

            // The definition is complete only after all ten elements are added, because each
            // DxfIndex was fixed when its format was appended.
            return style;
        }
    }
}
