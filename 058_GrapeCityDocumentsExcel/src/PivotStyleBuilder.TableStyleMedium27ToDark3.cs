/*
 * Builds five predefined table style definitions, two medium and three dark, as named
 * TableStyleDefinition objects whose elements point at cell formats kept in the shared
 * differentialFormats collection. Each builder follows the same loop: it creates a CellFormat3 for
 * one table element, passes it to AddDefaultStyle, and then adds a TableStyleElement2 whose
 * DxfIndex is DefaultStyleCount - 1, so the element refers to the format just registered. Because
 * that index is read from the shared count, each add has to come directly before its element, with
 * no other format added in between. Every builder adds seven formats and seven elements per call,
 * and nothing checks for an existing entry, so a repeated call registers the formats again. All
 * colors are theme colors, told apart only by theme slot and tint.
 */
using System;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Builds the style from seven differential formats, each registered and then referenced by
        /// one element. The whole-table format carries the pale fill and the thin grid. The header,
        /// total and column elements add bold text, and the two stripe elements share a somewhat
        /// deeper tint of the same theme slot 8.
        /// </summary>
        private TableStyleDefinition CreateTableStyleMedium27()
        {
            // The name is the only identity set on the definition; elements are appended to its
            // Elements list in the order they are built below.
            var style = new TableStyleDefinition()
            {
                Name = "TableStyleMedium27"
            };

            // The font uses theme slot 1 at tint 0, so the theme color is taken unchanged; the
            // fill uses slot 8 with a tint near 0.8. Under the spreadsheet tint rule, a positive
            // tint moves luminance toward white by that fraction, so a slot color at luminance 0.5
            // ends near 0.5 + (1 - 0.5) * 0.8 = 0.9, a pale wash. AppliedFlags is left out here
            // and set once the border is attached.
            var wholeTable = new CellFormat3
            {
                Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color },
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All },
            };

            // All six edges, including the Horizontal and Vertical lines between inner cells, are
            // thin and use slot 8 at a tint near 0.4. That tint lightens less than the fill's 0.8,
            // so the lines come out darker than the background. EdgeFlags names exactly the six
            // edges assigned here.
            var wholeTableBorders = new CellBorders()
            {
                TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                HorizontalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                VerticalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags =
                    BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom |
                    BorderEdges.Horizontal | BorderEdges.Vertical,
            };

            // The flags on the next line list every part this format holds: Font and Fill from the
            // initializer and Border from this assignment. When a part is added or removed here,
            // the flags need the same change.
            wholeTable.Border = wholeTableBorders;
            wholeTable.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;

            // Reassigning the local variable later does not affect the object already passed to
            // AddDefaultStyle; each later format is a new object.
            var format = wholeTable;
            differentialFormats.AddDefaultStyle(format);
            // DxfIndex is read from DefaultStyleCount right after the add, so it points at the
            // last default slot. If the count was 12 before the call and the add appends one
            // entry, the count becomes 13 and the element gets index 12. Swapping these two lines,
            // or adding another format between them, would make the element point one slot off.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

            // The header row only sets a bold font in slot 1; AppliedFlags names Font alone, so
            // this element brings no fill or border of its own.
            format = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(format);
            // HeaderRow gets the index of the bold-font format just added. The same add-then-index
            // pair recurs for every element below, and each pair must stay adjacent.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

            // The total row repeats the header's bold font but also gets a border, so its flags
            // are set after the border is attached rather than in the initializer.
            var totalRow = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }
            };

            // Only the top edge is defined: a medium line in slot 8 at tint 0, the full theme
            // color. That makes it heavier and darker than the thin 0.4-tint grid of the whole
            // table. EdgeFlags lists just Top, matching the single edge set.
            var totalRowBorders = new CellBorders()
            {
                TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Top,
            };

            totalRow.Border = totalRowBorders;
            // Font and Border only; this format sets no fill, and StyleParts.Fill is left out to
            // match.
            totalRow.AppliedFlags = StyleParts.Font | StyleParts.Border;

            format = totalRow;
            differentialFormats.AddDefaultStyle(format);
            // The index taken here is one higher than the header row's, since exactly one format
            // was added in between.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });

            // The first and last column formats are identical bold-font formats. Each is still a
            // separate CellFormat3 added on its own, so they occupy two slots in
            // differentialFormats rather than sharing one.
            format = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });

            format = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(format);
            // LastColumn takes the slot added just above; by this point the method has added five
            // formats since it began.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn });

            // Row stripes use slot 8 at a tint near 0.6. That sits between the whole-table fill
            // (about 0.8) and the grid lines (about 0.4), so striped rows read a step deeper than
            // the base fill. Fill is the only applied part.
            format = new CellFormat3
            {
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All }, Flags = FillParts.All },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });

            // Column stripes reuse the exact fill of the row stripes, again as a new object with
            // its own slot, so changing one stripe color here leaves the other as it was.
            format = new CellFormat3
            {
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All }, Flags = FillParts.All },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
            // The returned definition holds seven elements, WholeTable through FirstColumnStripe,
            // and seven formats have been appended to differentialFormats during the call.
            return style;

        }

        /// <summary>
        /// Same structure, element order and tints as the Medium27 builder, with theme slot 9
        /// wherever that builder uses slot 8; text stays in slot 1. A structural change to one of
        /// these two builders has to be made in both to keep them alike.
        /// </summary>
        private TableStyleDefinition CreateTableStyleMedium28()
        {
            var style = new TableStyleDefinition()
            {
                Name = "TableStyleMedium28"
            };

            // Pale body fill: slot 9 lightened by a tint near 0.8, with the font in slot 1 at full
            // strength.
            var wholeTable = new CellFormat3
            {
                Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color },
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All },
            };

            // Six thin edges in slot 9 at a tint near 0.4, matching the Medium27 grid in weight
            // and tint.
            var wholeTableBorders = new CellBorders()
            {
                TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                HorizontalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                VerticalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags =
                    BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom |
                    BorderEdges.Horizontal | BorderEdges.Vertical,
            };

            wholeTable.Border = wholeTableBorders;
            wholeTable.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;

            var format = wholeTable;
            differentialFormats.AddDefaultStyle(format);
            // The whole-table element is added first, so its index equals the count as it stood
            // when the method began.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

            format = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

            var totalRow = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }
            };

            // Medium top rule for the total row in slot 9 at tint 0, the untinted theme color.
            var totalRowBorders = new CellBorders()
            {
                TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Top,
            };

            totalRow.Border = totalRowBorders;
            // No fill was set on the total row, so the flags name only Font and Border.
            totalRow.AppliedFlags = StyleParts.Font | StyleParts.Border;

            format = totalRow;
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });

            format = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });

            format = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn });

            // Both stripe formats use slot 9 at a tint near 0.6, the same relative depth as in
            // Medium27.
            format = new CellFormat3
            {
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All }, Flags = FillParts.All },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });

            format = new CellFormat3
            {
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All }, Flags = FillParts.All },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
            // Returns after adding seven formats and seven elements, the same counts as each of
            // these builders.
            return style;

        }

        /// <summary>
        /// Unlike the medium builders, the whole-table format here has no border, and every special
        /// element brings its own fill. Text uses theme slot 0 throughout, while all fills use slot
        /// 1 at different tints. The header, total and column elements each get one medium edge in
        /// slot 0 on the side that faces the body of the table.
        /// </summary>
        private TableStyleDefinition CreateTableStyleDark1()
        {
            var style = new TableStyleDefinition()
            {
                Name = "TableStyleDark1"
            };

            // The body fill is slot 1 lightened by a tint near 0.45. Every other fill in this
            // style uses a smaller positive tint or none, so each of them comes out darker than
            // the body. The flags are complete in the initializer because no border follows.
            var format = new CellFormat3
            {
                Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color },
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.449995422223579, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.449995422223579, Flags = ColorParts.All }, Flags = FillParts.All },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

            // The header fill is slot 1 at tint 0, the untinted color and the darkest of the
            // slot-1 fills here, under bold slot-0 text.
            var headerRow = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FillParts.All },
            };

            // One medium bottom edge in slot 0 separates the header from the rows below; EdgeFlags
            // lists only Bottom.
            var headerRowBorders = new CellBorders()
            {
                BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Bottom,
            };

            headerRow.Border = headerRowBorders;
            headerRow.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;

            format = headerRow;
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

            // The total row fill is slot 1 at a tint near 0.15. Worked with the tint rule on a
            // slot color at luminance 0.2, this gives 0.2 + 0.8 * 0.15 = 0.32, against 0.2 + 0.8 *
            // 0.45 = 0.56 for the body, so the total row stands out darker.
            var totalRow = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.149998474074526, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.149998474074526, Flags = ColorParts.All }, Flags = FillParts.All }
            };

            // Top edge only, medium, slot 0: the mirror of the header's bottom edge.
            var totalRowBorders = new CellBorders()
            {
                TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Top,
            };

            totalRow.Border = totalRowBorders;
            totalRow.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;

            format = totalRow;
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });

            // The first column fill uses slot 1 at a tint near 0.25, the same value the stripes
            // use below.
            var firstColumn = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.249977111117893, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.249977111117893, Flags = ColorParts.All }, Flags = FillParts.All }
            };

            // Right edge only, so the line falls between the first column and the next one.
            var firstColumnBorders = new CellBorders()
            {
                RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Right,
            };

            firstColumn.Border = firstColumnBorders;
            firstColumn.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;

            format = firstColumn;
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });

            // The last column mirrors the first, with the same bold font and 0.25-tint fill, but
            // it is built as a separate object with its own slot.
            var lastColumn = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.249977111117893, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.249977111117893, Flags = ColorParts.All }, Flags = FillParts.All }
            };

            // Left edge only, the side facing the rest of the table.
            var lastColumnBorders = new CellBorders()
            {
                LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Left,
            };

            lastColumn.Border = lastColumnBorders;
            lastColumn.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;

            format = lastColumn;
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn });

            // Row and column stripes both use the 0.25 tint, so the striped bands match the first
            // and last column fills; each is still a distinct format with its own slot.
            format = new CellFormat3
            {
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.249977111117893, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.249977111117893, Flags = ColorParts.All }, Flags = FillParts.All },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });

            format = new CellFormat3
            {
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.249977111117893, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.249977111117893, Flags = ColorParts.All }, Flags = FillParts.All },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
            // Seven elements are returned, in the same order as in the medium builders.
            return style;

        }

        /// <summary>
        /// Same layout as the Dark1 builder: slot-0 text, an untinted slot-1 header with a medium
        /// bottom edge, and one medium edge on the total row and on each outer column. Here,
        /// though, the body fill is theme slot 4 untinted, and the total, column and stripe fills
        /// darken that slot with negative tints.
        /// </summary>
        private TableStyleDefinition CreateTableStyleDark2()
        {
            var style = new TableStyleDefinition()
            {
                Name = "TableStyleDark2"
            };

            // The body fill is slot 4 at tint 0, used as is. There is no border on the whole
            // table, so AppliedFlags is complete in the initializer.
            var format = new CellFormat3
            {
                Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color },
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0d, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0d, Flags = ColorParts.All }, Flags = FillParts.All },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

            // The header fill comes from slot 1, not slot 4, and is identical to the Dark1 header.
            var headerRow = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FillParts.All },
            };

            var headerRowBorders = new CellBorders()
            {
                BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Bottom,
            };

            headerRow.Border = headerRowBorders;
            headerRow.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;

            format = headerRow;
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

            // A negative tint darkens: under the tint rule, luminance is multiplied by (1 + tint).
            // A slot color at luminance 0.6 with a tint near -0.5 drops to about 0.6 * 0.5 = 0.3,
            // which makes the total row the darkest of the slot-4 fills.
            var totalRow = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = -0.499984740745262, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = -0.499984740745262, Flags = ColorParts.All }, Flags = FillParts.All }
            };

            var totalRowBorders = new CellBorders()
            {
                TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Top,
            };

            totalRow.Border = totalRowBorders;
            totalRow.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;

            format = totalRow;
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });

            // The first and last columns darken slot 4 by a tint near -0.25, halfway between the
            // body (0) and the total row (about -0.5): luminance 0.6 becomes about 0.45.
            var firstColumn = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FillParts.All }
            };

            // Right edge only, medium, slot 0, with EdgeFlags naming that single edge.
            var firstColumnBorders = new CellBorders()
            {
                RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Right,
            };

            firstColumn.Border = firstColumnBorders;
            firstColumn.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;

            format = firstColumn;
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });

            var lastColumn = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FillParts.All }
            };

            // Left edge only, mirroring the first column's right edge.
            var lastColumnBorders = new CellBorders()
            {
                LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Left,
            };

            lastColumn.Border = lastColumnBorders;
            lastColumn.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;

            format = lastColumn;
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn });

            // Stripes share the column tint near -0.25, so banded rows and columns match the outer
            // column fill.
            format = new CellFormat3
            {
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FillParts.All },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });

            format = new CellFormat3
            {
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FillParts.All },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
            // Seven formats were added to differentialFormats and seven elements to the definition
            // before this return.
            return style;

        }

        /// <summary>
        /// Matches the Dark2 builder line for line, with theme slot 5 in place of slot 4 for the
        /// body, total, column and stripe fills. The header still uses slot 1, and all text and
        /// border lines use slot 0.
        /// </summary>
        private TableStyleDefinition CreateTableStyleDark3()
        {
            var style = new TableStyleDefinition()
            {
                Name = "TableStyleDark3"
            };

            // The body fill is slot 5 at tint 0; the flags name Font and Fill, the only parts set.
            var format = new CellFormat3
            {
                Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color },
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All }, Flags = FillParts.All },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            // As the first element added, its index is the count as it stood when the method
            // began.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

            var headerRow = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FillParts.All },
            };

            // A single medium bottom edge in slot 0, the same header rule as in the other dark
            // builders.
            var headerRowBorders = new CellBorders()
            {
                BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Bottom,
            };

            headerRow.Border = headerRowBorders;
            headerRow.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;

            format = headerRow;
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

            // The total row darkens slot 5 by a tint near -0.5, giving the deepest fill in this
            // style.
            var totalRow = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = -0.499984740745262, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = -0.499984740745262, Flags = ColorParts.All }, Flags = FillParts.All }
            };

            // Top edge only, so the total row is set off from the data rows above it.
            var totalRowBorders = new CellBorders()
            {
                TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Top,
            };

            totalRow.Border = totalRowBorders;
            totalRow.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;

            format = totalRow;
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });

            // The column fills darken slot 5 by a tint near -0.25, between the body and total row
            // depths.
            var firstColumn = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FillParts.All }
            };

            // Right edge only, on the side of the first column that faces the rest of the table.
            var firstColumnBorders = new CellBorders()
            {
                RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Right,
            };

            firstColumn.Border = firstColumnBorders;
            firstColumn.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;

            format = firstColumn;
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });

            var lastColumn = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FillParts.All }
            };

            // Left edge only, on the side of the last column that faces the rest of the table.
            var lastColumnBorders = new CellBorders()
            {
                LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Left,
            };

            lastColumn.Border = lastColumnBorders;
            lastColumn.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;

            format = lastColumn;
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn });

            // The row stripe uses the same -0.25 tint of slot 5 as the outer columns, with Fill as
            // its only applied part.
            format = new CellFormat3
            {
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FillParts.All },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });

            // The column stripe repeats the row stripe's fill as a separate format in its own
            // slot.
            format = new CellFormat3
            {
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893, Flags = ColorParts.All }, Flags = FillParts.All },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
            // Returns the seven-element definition; its formats remain in differentialFormats
            // alongside those of any earlier builder call.
            return style;

        }
    }
}
