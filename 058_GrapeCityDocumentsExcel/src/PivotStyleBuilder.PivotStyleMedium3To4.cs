/*
 * Builds two built-in pivot table style definitions that share one layout and differ only in the
 * theme palette entry used for their tinted fills and borders. Each builder fills a CellFormat3
 * per table element and registers it with the shared differentialFormats collection through
 * AddDefaultStyle. It then adds a TableStyleElement2 whose DxfIndex is read back as
 * DefaultStyleCount - 1, which ties each element to the format just added. The method therefore
 * depends on the order of each add followed immediately by its index read, and on nothing else
 * adding to differentialFormats in between. Each call appends thirteen formats and returns a new
 * definition named after the style.
 */
namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Builds the pivot definition whose tinted colors all use theme Value 5, while plain font
        /// colors use theme Values 0 and 1. The method makes thirteen AddDefaultStyle calls and
        /// adds thirteen matching elements, in this order: whole table, header row, total row, row
        /// stripe, column stripe, header cell, two subtotal rows, column subheading, two row
        /// subheadings, page field labels and page field values.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleMedium3()
        {
            // A fresh definition is made on each call, so callers get a new object every time. The
            // element list starts empty and is filled in the order below.
            var style = new TableStyleDefinition();
            // Row stripes are switched off on the definition, yet a FirstRowStripe element is
            // still registered further down. Both are stored as-is; this method does not reconcile
            // the flag with the element list.
            style.ShowRowStripes = false;
            style.IsPivot = true;
            style.Name = "PivotStyleMedium3";
            // One local is reused for every border edge in the method. Each edge is reset with
            // default(BorderEdge) before its members are set, so it starts from default values
            // rather than from whatever the previous edge held.
            BorderEdge edge;

            // The whole-table format sets only a theme font color and a thin inner horizontal
            // border. Other elements add their own parts on top of this base.
            var wholeTable = new CellFormat3();
            wholeTable.Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color };
            var wholeTableBorders = new CellBorders();
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            // The tint here (0.7999…) also appears on the row-subheading bottom edge, the
            // second-row-subheading fill and both page field borders. Changing it in one place
            // leaves those other places unchanged.
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            wholeTableBorders.HorizontalBorder = edge;
            // EdgeFlags names exactly the edges assigned above it, here only HorizontalBorder. The
            // same pairing holds for every CellBorders in this file, so adding or removing an edge
            // assignment also means updating this mask.
            wholeTableBorders.EdgeFlags = BorderEdges.Horizontal;
            wholeTable.Border = wholeTableBorders;
            // AppliedFlags lists exactly the parts this format sets (Font and Border here, no
            // Fill). Every format in the file keeps this match, so a newly set Fill or Font needs
            // its StyleParts bit added too.
            wholeTable.AppliedFlags = StyleParts.Font | StyleParts.Border;
            // The format must be added before the element below reads DefaultStyleCount. The index
            // is taken from the count right after the add.
            this.differentialFormats.AddDefaultStyle(wholeTable);
            // DxfIndex is the position of the format just added, assuming AddDefaultStyle raises
            // DefaultStyleCount by one. For example, if the collection held 40 entries, the count
            // becomes 41 and DxfIndex is 40. Moving this line above the add would point it at the
            // previous entry.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

            // The header row is the only element here that combines a font color, a solid fill and
            // a border.
            var headerRow = new CellFormat3();
            // The font color uses theme Value 0, while the whole table uses Value 1. The header
            // text therefore takes a different theme slot than body text.
            headerRow.Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color };
            // A solid pattern with background and foreground set to the same themed color and
            // tint, and FillParts.All marking every fill member as set. Every fill in this file
            // follows this shape.
            headerRow.Fill = new PatternFillStyle
            {
                PatternType = FillPattern.Solid,
                Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893, Flags = ColorParts.All },
                Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893, Flags = ColorParts.All },
                Flags = FillParts.All
            };
            var headerRowBorders = new CellBorders();
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            // The header border uses the same color and negative tint as the header fill, so its
            // inner horizontal lines match the fill.
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            headerRowBorders.HorizontalBorder = edge;
            headerRowBorders.EdgeFlags = BorderEdges.Horizontal;
            headerRow.Border = headerRowBorders;
            // All three part bits are set because the font, the fill and the border were each
            // assigned above.
            headerRow.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(headerRow);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

            // The total row has no fill. It gets a bold font and a double top edge.
            var totalRow = new CellFormat3();
            // Bold = true only has effect as a set part because FontParts.Bold is included in
            // Flags. Setting Bold without that bit would leave the mask claiming only Color.
            totalRow.Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold };
            var totalRowBorders = new CellBorders();
            edge = default(BorderEdge);
            // This is the only Double line style in the method; every other edge is Thin.
            edge.LineStyle = BorderLineStyle.Double;
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            totalRowBorders.TopBorder = edge;
            // Only the top edge is flagged, matching the single TopBorder assignment above.
            totalRowBorders.EdgeFlags = BorderEdges.Top;
            totalRow.Border = totalRowBorders;
            totalRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(totalRow);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });

            // The row stripe format has border only: no font and no fill.
            var rowStripe = new CellFormat3();
            // Top, bottom and inner horizontal edges all use the same thin line, color and tint.
            // Each edge is still built separately from a reset local.
            var rowStripeBorders = new CellBorders();
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            rowStripeBorders.TopBorder = edge;
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            rowStripeBorders.BottomBorder = edge;
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            rowStripeBorders.HorizontalBorder = edge;
            // All three edges assigned above are flagged together.
            rowStripeBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal;
            rowStripe.Border = rowStripeBorders;
            rowStripe.AppliedFlags = StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(rowStripe);
            // The element is typed FirstRowStripe even though ShowRowStripes was set false at the
            // top of the method.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });

            // The column stripe mirrors the row stripe sideways. It has left and right edges only,
            // with no inner vertical border.
            var columnStripe = new CellFormat3();
            var columnStripeBorders = new CellBorders();
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            columnStripeBorders.LeftBorder = edge;
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            columnStripeBorders.RightBorder = edge;
            // Left and Right are flagged to match the two assignments above.
            columnStripeBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right;
            columnStripe.Border = columnStripeBorders;
            columnStripe.AppliedFlags = StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(columnStripe);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });

            // The header cell carries only a bold font color in theme Value 0. It has no fill or
            // border parts, so AppliedFlags is just Font.
            var headerCell = new CellFormat3();
            headerCell.Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold };
            headerCell.AppliedFlags = StyleParts.Font;
            this.differentialFormats.AddDefaultStyle(headerCell);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstHeaderCell });

            // The first subtotal row pairs a bold theme-0 font with a solid fill at tint 0.3999…,
            // the same fill the first row subheading uses.
            var firstSubtotal = new CellFormat3();
            firstSubtotal.Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold };
            firstSubtotal.Fill = new PatternFillStyle
            {
                PatternType = FillPattern.Solid,
                Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All },
                Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All },
                Flags = FillParts.All
            };
            // No border part is set for this row, so Border is left out of the mask.
            firstSubtotal.AppliedFlags = StyleParts.Font | StyleParts.Fill;
            this.differentialFormats.AddDefaultStyle(firstSubtotal);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow });

            // The second subtotal row switches to a bold theme-1 font and a fill on theme Value 0
            // with tint -0.1499…. This fill is not drawn from the Value 5 palette, so it stays the
            // same across both builders.
            var secondSubtotal = new CellFormat3();
            secondSubtotal.Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold };
            secondSubtotal.Fill = new PatternFillStyle
            {
                PatternType = FillPattern.Solid,
                Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                Flags = FillParts.All
            };
            secondSubtotal.AppliedFlags = StyleParts.Font | StyleParts.Fill;
            this.differentialFormats.AddDefaultStyle(secondSubtotal);
            // The element type is SecondSubtotalRow, the sibling of FirstSubtotalRow above. Each
            // has its own format entry and index.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondSubtotalRow });

            // The column subheading has a single bottom edge at tint 0.5999…. This is the only use
            // of that tint in the method.
            var columnSubheading = new CellFormat3();
            var columnSubheadingBorders = new CellBorders();
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.599993896298105, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            columnSubheadingBorders.BottomBorder = edge;
            // Only Bottom is flagged, matching the single edge set above.
            columnSubheadingBorders.EdgeFlags = BorderEdges.Bottom;
            columnSubheading.Border = columnSubheadingBorders;
            columnSubheading.AppliedFlags = StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(columnSubheading);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnSubheading });

            // The first row subheading takes the same fill as the first subtotal row, but with a
            // non-bold theme-0 font and two borders.
            var rowSubheading = new CellFormat3();
            rowSubheading.Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color };
            rowSubheading.Fill = new PatternFillStyle
            {
                PatternType = FillPattern.Solid,
                Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All },
                Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All },
                Flags = FillParts.All
            };
            // The bottom edge (tint 0.7999…) and the inner horizontal edge (tint 0.3999…) use
            // different tints. The horizontal edge matches the fill, so inner lines blend into it
            // while the bottom line shows.
            var rowSubheadingBorders = new CellBorders();
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            rowSubheadingBorders.BottomBorder = edge;
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            rowSubheadingBorders.HorizontalBorder = edge;
            // Bottom and Horizontal are flagged; Top is not set, so it is not flagged.
            rowSubheadingBorders.EdgeFlags = BorderEdges.Bottom | BorderEdges.Horizontal;
            rowSubheading.Border = rowSubheadingBorders;
            rowSubheading.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(rowSubheading);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowSubheading });

            // The second row subheading sets no font, so AppliedFlags below omits Font. Only fill
            // and border are applied.
            var secondRowSubheading = new CellFormat3();
            secondRowSubheading.Fill = new PatternFillStyle
            {
                PatternType = FillPattern.Solid,
                Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All },
                Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All },
                Flags = FillParts.All
            };
            var secondRowSubheadingBorders = new CellBorders();
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            // A tint of 0d uses the theme color itself. This is the only Value 5 color in the
            // method without a tint offset.
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            secondRowSubheadingBorders.BottomBorder = edge;
            secondRowSubheadingBorders.EdgeFlags = BorderEdges.Bottom;
            secondRowSubheading.Border = secondRowSubheadingBorders;
            secondRowSubheading.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(secondRowSubheading);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowSubheading });

            // The page field labels format has thin top and bottom edges at tint 0.7999…, with no
            // font and no fill.
            var pageFieldLabels = new CellFormat3();
            var pageFieldLabelsBorders = new CellBorders();
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            pageFieldLabelsBorders.TopBorder = edge;
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            pageFieldLabelsBorders.BottomBorder = edge;
            // Top and Bottom are flagged to match the two edges just assigned.
            pageFieldLabelsBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
            pageFieldLabels.Border = pageFieldLabelsBorders;
            pageFieldLabels.AppliedFlags = StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(pageFieldLabels);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels });

            // The page field values format repeats the labels format part for part, but it is
            // still added as its own entry with its own DxfIndex, not sharing the labels index.
            var pageFieldValues = new CellFormat3();
            var pageFieldValuesBorders = new CellBorders();
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            pageFieldValuesBorders.TopBorder = edge;
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            pageFieldValuesBorders.BottomBorder = edge;
            pageFieldValuesBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
            pageFieldValues.Border = pageFieldValuesBorders;
            pageFieldValues.AppliedFlags = StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(pageFieldValues);
            // This is the thirteenth and last element. In the 40-entry example, it receives
            // DxfIndex 52.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldValues });
            // The returned definition holds references into differentialFormats through its
            // DxfIndex values. Its elements only resolve against the collection they were added
            // to.
            return style;
        }

        /// <summary>
        /// Builds the second pivot definition with the same thirteen elements, line styles, tints
        /// and flags as the Value 5 builder. Every theme Value 5 is replaced by Value 6, while font
        /// colors on theme Values 0 and 1 and the theme-0 subtotal fill stay as they are.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleMedium4()
        {
            // This builder also starts from a new definition and an empty element list. Nothing is
            // shared with the object the other builder returned.
            var style = new TableStyleDefinition();
            // As in the other builder, row stripes are off on the definition while a
            // FirstRowStripe element is still added below.
            style.ShowRowStripes = false;
            style.IsPivot = true;
            // The style name is the only string that differs between the two builders.
            style.Name = "PivotStyleMedium4";
            BorderEdge edge;

            var wholeTable = new CellFormat3();
            wholeTable.Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color };
            var wholeTableBorders = new CellBorders();
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            // Palette entries in this method use theme Value 6. The tint 0.7999… is kept from the
            // other builder, so only the base color changes.
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            wholeTableBorders.HorizontalBorder = edge;
            wholeTableBorders.EdgeFlags = BorderEdges.Horizontal;
            wholeTable.Border = wholeTableBorders;
            wholeTable.AppliedFlags = StyleParts.Font | StyleParts.Border;
            // The format indices continue from wherever the collection stands when this builder
            // runs. If the Value 5 builder had just filled indices 40 to 52, this whole-table
            // format would land at 53, assuming each add raises the count by one.
            this.differentialFormats.AddDefaultStyle(wholeTable);
            // The index is read after the add, as in the other builder. Reordering the add and the
            // element line would shift every element one entry back.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

            var headerRow = new CellFormat3();
            headerRow.Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color };
            // The header fill keeps the -0.2499… tint on the new base color. The header border
            // below uses the same color, so inner lines match the fill.
            headerRow.Fill = new PatternFillStyle
            {
                PatternType = FillPattern.Solid,
                Background = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = -0.249977111117893, Flags = ColorParts.All },
                Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = -0.249977111117893, Flags = ColorParts.All },
                Flags = FillParts.All
            };
            var headerRowBorders = new CellBorders();
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = -0.249977111117893, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            headerRowBorders.HorizontalBorder = edge;
            headerRowBorders.EdgeFlags = BorderEdges.Horizontal;
            headerRow.Border = headerRowBorders;
            // Font, fill and border are all set, so all three part bits appear, as in the matching
            // header row above.
            headerRow.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(headerRow);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

            var totalRow = new CellFormat3();
            // The total row keeps a bold theme-1 font. Only its double top edge moves to theme
            // Value 6.
            totalRow.Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold };
            var totalRowBorders = new CellBorders();
            edge = default(BorderEdge);
            // This is the only Double edge in this method, matching the single Double edge in the
            // other builder.
            edge.LineStyle = BorderLineStyle.Double;
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = -0.249977111117893, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            totalRowBorders.TopBorder = edge;
            totalRowBorders.EdgeFlags = BorderEdges.Top;
            totalRow.Border = totalRowBorders;
            totalRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(totalRow);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });

            // The row stripe has three thin edges (top, bottom, inner horizontal), each at tint
            // -0.2499… on theme Value 6. All three are flagged at the end.
            var rowStripe = new CellFormat3();
            var rowStripeBorders = new CellBorders();
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = -0.249977111117893, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            rowStripeBorders.TopBorder = edge;
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = -0.249977111117893, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            rowStripeBorders.BottomBorder = edge;
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = -0.249977111117893, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            rowStripeBorders.HorizontalBorder = edge;
            // The flag mask matches the three edges assigned above; dropping one edge means
            // clearing its bit here too.
            rowStripeBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal;
            rowStripe.Border = rowStripeBorders;
            rowStripe.AppliedFlags = StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(rowStripe);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });

            // The column stripe has left and right edges only, mirroring the row stripe sideways.
            var columnStripe = new CellFormat3();
            var columnStripeBorders = new CellBorders();
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = -0.249977111117893, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            columnStripeBorders.LeftBorder = edge;
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = -0.249977111117893, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            columnStripeBorders.RightBorder = edge;
            columnStripeBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right;
            columnStripe.Border = columnStripeBorders;
            columnStripe.AppliedFlags = StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(columnStripe);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });

            // The header cell is identical to the one in the other builder because it uses only
            // theme Value 0, which is not part of the swapped palette.
            var headerCell = new CellFormat3();
            headerCell.Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold };
            headerCell.AppliedFlags = StyleParts.Font;
            this.differentialFormats.AddDefaultStyle(headerCell);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstHeaderCell });

            // The first subtotal row uses a bold theme-0 font over a solid fill at tint 0.3999… on
            // theme Value 6.
            var firstSubtotal = new CellFormat3();
            firstSubtotal.Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold };
            firstSubtotal.Fill = new PatternFillStyle
            {
                PatternType = FillPattern.Solid,
                Background = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.399975585192419, Flags = ColorParts.All },
                Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.399975585192419, Flags = ColorParts.All },
                Flags = FillParts.All
            };
            firstSubtotal.AppliedFlags = StyleParts.Font | StyleParts.Fill;
            this.differentialFormats.AddDefaultStyle(firstSubtotal);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow });

            var secondSubtotal = new CellFormat3();
            // The second subtotal row matches the other builder exactly, since both its font
            // (Value 1) and its fill (Value 0, tint -0.1499…) lie outside the swapped palette.
            secondSubtotal.Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold };
            secondSubtotal.Fill = new PatternFillStyle
            {
                PatternType = FillPattern.Solid,
                Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                Flags = FillParts.All
            };
            secondSubtotal.AppliedFlags = StyleParts.Font | StyleParts.Fill;
            this.differentialFormats.AddDefaultStyle(secondSubtotal);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondSubtotalRow });

            // The column subheading has one bottom edge at tint 0.5999…, the only place that tint
            // appears in this method.
            var columnSubheading = new CellFormat3();
            var columnSubheadingBorders = new CellBorders();
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            columnSubheadingBorders.BottomBorder = edge;
            columnSubheadingBorders.EdgeFlags = BorderEdges.Bottom;
            columnSubheading.Border = columnSubheadingBorders;
            columnSubheading.AppliedFlags = StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(columnSubheading);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnSubheading });

            // The first row subheading has a non-bold theme-0 font, the tint 0.3999… fill, and two
            // edges in different tints.
            var rowSubheading = new CellFormat3();
            rowSubheading.Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color };
            rowSubheading.Fill = new PatternFillStyle
            {
                PatternType = FillPattern.Solid,
                Background = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.399975585192419, Flags = ColorParts.All },
                Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.399975585192419, Flags = ColorParts.All },
                Flags = FillParts.All
            };
            // The bottom edge is lighter (0.7999…) and the horizontal edge matches the fill
            // (0.3999…), both on theme Value 6.
            var rowSubheadingBorders = new CellBorders();
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            rowSubheadingBorders.BottomBorder = edge;
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.399975585192419, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            rowSubheadingBorders.HorizontalBorder = edge;
            // Bottom and Horizontal are flagged to match the two edges set above.
            rowSubheadingBorders.EdgeFlags = BorderEdges.Bottom | BorderEdges.Horizontal;
            rowSubheading.Border = rowSubheadingBorders;
            rowSubheading.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(rowSubheading);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowSubheading });

            // The second row subheading has fill and border but no font, so Font is left out of
            // its AppliedFlags.
            var secondRowSubheading = new CellFormat3();
            secondRowSubheading.Fill = new PatternFillStyle
            {
                PatternType = FillPattern.Solid,
                Background = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All },
                Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All },
                Flags = FillParts.All
            };
            var secondRowSubheadingBorders = new CellBorders();
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            // Tint 0d gives the untinted theme Value 6 color for this bottom edge, the only
            // untinted Value 6 color in the method.
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0d, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            secondRowSubheadingBorders.BottomBorder = edge;
            secondRowSubheadingBorders.EdgeFlags = BorderEdges.Bottom;
            secondRowSubheading.Border = secondRowSubheadingBorders;
            secondRowSubheading.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(secondRowSubheading);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowSubheading });

            // Page field labels and page field values below have identical top and bottom edges at
            // tint 0.7999…, but each gets its own format entry and index.
            var pageFieldLabels = new CellFormat3();
            var pageFieldLabelsBorders = new CellBorders();
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            pageFieldLabelsBorders.TopBorder = edge;
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            pageFieldLabelsBorders.BottomBorder = edge;
            pageFieldLabelsBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
            pageFieldLabels.Border = pageFieldLabelsBorders;
            // Border is the only part set, so the mask carries only that bit.
            pageFieldLabels.AppliedFlags = StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(pageFieldLabels);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels });

            // This is the last of the thirteen formats. With the 53-based example above, it lands
            // at index 65.
            var pageFieldValues = new CellFormat3();
            var pageFieldValuesBorders = new CellBorders();
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            pageFieldValuesBorders.TopBorder = edge;
            edge = default(BorderEdge);
            edge.LineStyle = BorderLineStyle.Thin;
            edge.Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All };
            edge.PartFlags = BorderParts.All;
            pageFieldValuesBorders.BottomBorder = edge;
            pageFieldValuesBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
            pageFieldValues.Border = pageFieldValuesBorders;
            pageFieldValues.AppliedFlags = StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(pageFieldValues);
            // PageFieldValues closes the element list in the same position as in the other
            // builder, so both definitions list their elements in the same order.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldValues });
            // The definition is returned to the caller, and its formats stay in
            // differentialFormats, where its DxfIndex values point.
            return style;
        }
    }
}
