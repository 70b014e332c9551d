/*
 * Builds four table style definitions that differ only in their name and in the theme colour index
 * used for borders and the header fill: 5, 6, 7 and 8 in turn. Each builder creates a named
 * TableStyleDefinition and then handles nine table regions the same way. For each region it builds
 * a differential cell format, registers it in the shared differentialFormats collection, and adds
 * an element that points at that format by index. The pairing depends on call order: every element
 * reads DefaultStyleCount - 1 right after its own AddDefaultStyle call. So each format must be
 * registered just before its element, with no other addition to the collection in between.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Returns a style whose borders and header fill all use theme colour index 5. The workbook
        /// and differentialFormats fields come from the enclosing partial class. Every format this
        /// method builds is added to differentialFormats as a side effect, so the collection grows
        /// with each call. Nine AddDefaultStyle calls happen here, one per region, in the order
        /// whole table, header row, total row, first column, last column, two row stripes, two
        /// column stripes.
        /// </summary>
        private TableStyleDefinition BuildTableStyleLight10()
        {

            // The Name string is the only thing that tells this definition apart from its siblings
            // besides the colour index, so it must match the name callers look styles up by.
            var style = new TableStyleDefinition { Name = "TableStyleLight10" };
            {
                // whole table
                var stXF = new CellFormat3
                {
                    Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color },
                    Border = new CellBorders
                    {
                        LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                        RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                        TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                        BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                        EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                    },
                    AppliedFlags = StyleParts.Font | StyleParts.Border
                };

                // Registration has to come before the element is created, because the element's
                // index is derived from the collection's count after this call.
                differentialFormats.AddDefaultStyle(stXF);
                // DefaultStyleCount - 1 is the position of the format just added, assuming
                // AddDefaultStyle appends it. For example, if the count was 20 before this method
                // ran, this element gets 20, the header row 21, and so on up to 28 for the second
                // column stripe. The true argument is passed to every element built in this file.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

                // header row
                stXF = new CellFormat3
                {
                    Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All },
                        Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All },
                        Flags = FillParts.All
                    },
                    AppliedFlags = StyleParts.Font | StyleParts.Fill
                };
                // stXF is reused for the header format. The whole-table format was already
                // registered and is referenced only by index, so reassigning the variable does not
                // disturb it.
                differentialFormats.AddDefaultStyle(stXF);
                // Same index rule: this element refers to the header format registered on the line
                // above, one slot after the whole-table format.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

                // total row
                var stXF1 = new CellFormat3
                {
                    Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                    Border = new CellBorders { TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Double, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Top },
                    AppliedFlags = StyleParts.Font | StyleParts.Border
                };
                // The total row gets bold theme-1 text and only a top edge with a Double line
                // style. This separates it from the body, whose whole-table format uses thin lines
                // on all four sides.
                differentialFormats.AddDefaultStyle(stXF1);
                // The index is taken immediately after registration. Inserting any other
                // AddDefaultStyle call between these two lines would make the total row point at
                // the wrong format.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });

                // first column
                var stXF2 = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
                // The first-column format sets only Font in AppliedFlags, with Bold and Color both
                // listed in the font Flags. No border or fill is included for this region.
                differentialFormats.AddDefaultStyle(stXF2);
                // The first-column element takes the slot just filled by stXF2.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });

                // last column
                var stXF3 = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
                // The last-column format is built as a separate object with the same contents as
                // the first-column one. It is registered again so that it gets its own index.
                differentialFormats.AddDefaultStyle(stXF3);
                // The last-column element takes the slot just filled by stXF3, one after the first
                // column.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn });

                // first row stripe
                var stXFBorder = new CellFormat3 { Border = new CellBorders { TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Top } };
                // AppliedFlags is set after the initializer rather than inside it. The effect is
                // the same, and it must be in place before AddDefaultStyle receives the object.
                stXFBorder.AppliedFlags = StyleParts.Border;
                // The stripe format carries only a thin top edge in the style's border colour. No
                // font or fill flag is applied, so text colour comes from the whole-table element.
                differentialFormats.AddDefaultStyle(stXFBorder);
                // The first-row-stripe element points at the border-only format registered just
                // above.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });

                // second row stripe
                var stXFBorder1 = new CellFormat3 { Border = new CellBorders { TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Top } };
                // The second row stripe uses a format identical to the first, in a new object with
                // its own AppliedFlags assignment.
                stXFBorder1.AppliedFlags = StyleParts.Border;
                // This is registered separately, so the two row stripes end up with consecutive
                // but distinct indexes.
                differentialFormats.AddDefaultStyle(stXFBorder1);
                // The second-row-stripe element takes the index of stXFBorder1, the eighth format
                // added by this method.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowStripe });

                // first column stripe
                var stXFBorder2 = new CellFormat3 { Border = new CellBorders { LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Left } };
                // Column stripes use a left edge instead of a top edge, with EdgeFlags set to Left
                // to match. Only the Border part is applied.
                stXFBorder2.AppliedFlags = StyleParts.Border;
                differentialFormats.AddDefaultStyle(stXFBorder2);
                // The first-column-stripe element points at the left-edge format registered just
                // above.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });

                // second column stripe
                var stXFBorder3 = new CellFormat3 { Border = new CellBorders { LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Left } };
                // The second column stripe repeats the first column stripe's thin left edge in a
                // separate object.
                stXFBorder3.AppliedFlags = StyleParts.Border;
                differentialFormats.AddDefaultStyle(stXFBorder3);
                // This is the last of the nine elements. Its index is the final format this method
                // added, 28 in the earlier example where the count started at 20.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondColumnStripe });
            }
            // The returned definition holds only indexes into differentialFormats, so it is
            // meaningful only together with that same collection.
            return style;
        }
        /// <summary>
        /// Same layout as the index-5 builder, but every border and the header fill use theme
        /// colour index 6. Text colours stay at theme index 1 for body regions and 0 for the
        /// header. This call adds nine more formats to the shared collection.
        /// </summary>
        private TableStyleDefinition BuildTableStyleLight11()
        {

            // The name identifies this as the index-6 variant. All other settings match the
            // sibling builders.
            var style = new TableStyleDefinition { Name = "TableStyleLight11" };
            {
                // whole table
                var stXF = new CellFormat3
                {
                    Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color },
                    Border = new CellBorders
                    {
                        LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                        RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                        TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                        BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                        EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                    },
                    AppliedFlags = StyleParts.Font | StyleParts.Border
                };

                // Tint 0 on each colour keeps the theme colour unshaded. The border flags enable
                // all four outer edges for the whole table.
                differentialFormats.AddDefaultStyle(stXF);
                // The element index again relies on the format just added being last in the
                // collection.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

                // header row
                stXF = new CellFormat3
                {
                    Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0d, Flags = ColorParts.All },
                        Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0d, Flags = ColorParts.All },
                        Flags = FillParts.All
                    },
                    AppliedFlags = StyleParts.Font | StyleParts.Fill
                };
                // The header fill is solid, with foreground and background both set to theme index
                // 6. The font Flags include Bold and Color, so both properties are applied.
                differentialFormats.AddDefaultStyle(stXF);
                // The header-row element gets the next index after the whole-table element.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

                // total row
                var stXF1 = new CellFormat3
                {
                    Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                    Border = new CellBorders { TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Double, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Top },
                    AppliedFlags = StyleParts.Font | StyleParts.Border
                };
                // A double top border in theme index 6 marks the total row.
                differentialFormats.AddDefaultStyle(stXF1);
                // The total-row element is paired by count, just like every other region.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });

                // first column
                var stXF2 = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
                // Bold first column: Font is the only part applied.
                differentialFormats.AddDefaultStyle(stXF2);
                // The first-column element takes the slot just filled.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });

                // last column
                var stXF3 = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
                // The last column gets its own registered copy of the bold font format.
                differentialFormats.AddDefaultStyle(stXF3);
                // The last-column element takes the slot just filled.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn });

                // first row stripe
                var stXFBorder = new CellFormat3 { Border = new CellBorders { TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Top } };
                // The row stripe applies only its thin top edge in theme index 6.
                stXFBorder.AppliedFlags = StyleParts.Border;
                differentialFormats.AddDefaultStyle(stXFBorder);
                // The first-row-stripe element takes the index just added.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });

                // second row stripe
                var stXFBorder1 = new CellFormat3 { Border = new CellBorders { TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Top } };
                stXFBorder1.AppliedFlags = StyleParts.Border;
                // The second row stripe is registered as a separate entry even though its contents
                // match the first.
                differentialFormats.AddDefaultStyle(stXFBorder1);
                // The second-row-stripe element points at that separate entry.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowStripe });

                // first column stripe
                var stXFBorder2 = new CellFormat3 { Border = new CellBorders { LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Left } };
                // The column stripe uses a left edge in theme index 6.
                stXFBorder2.AppliedFlags = StyleParts.Border;
                differentialFormats.AddDefaultStyle(stXFBorder2);
                // The first-column-stripe element takes the slot just filled.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });

                // second column stripe
                var stXFBorder3 = new CellFormat3 { Border = new CellBorders { LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Left } };
                stXFBorder3.AppliedFlags = StyleParts.Border;
                // This is the ninth and final registration for this style.
                differentialFormats.AddDefaultStyle(stXFBorder3);
                // The last element's index equals the collection count minus one after all nine
                // additions.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondColumnStripe });
            }
            // The definition returns with its nine elements in insertion order.
            return style;
        }
        /// <summary>
        /// Same layout again, with theme colour index 7 for borders and the header fill. Like the
        /// others, it appends nine formats to differentialFormats during the call.
        /// </summary>
        private TableStyleDefinition BuildTableStyleLight12()
        {

            // The name marks the index-7 variant.
            var style = new TableStyleDefinition { Name = "TableStyleLight12" };
            {
                // whole table
                var stXF = new CellFormat3
                {
                    Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color },
                    Border = new CellBorders
                    {
                        LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                        RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                        TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                        BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                        EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                    },
                    AppliedFlags = StyleParts.Font | StyleParts.Border
                };

                // The whole-table format registers first, so it takes the lowest of this method's
                // nine indexes.
                differentialFormats.AddDefaultStyle(stXF);
                // The whole-table element points at that first slot.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

                // header row
                stXF = new CellFormat3
                {
                    Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All },
                        Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All },
                        Flags = FillParts.All
                    },
                    AppliedFlags = StyleParts.Font | StyleParts.Fill
                };
                // The header format is a solid theme-7 fill with bold theme-0 text.
                differentialFormats.AddDefaultStyle(stXF);
                // The header-row element takes the next slot.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

                // total row
                var stXF1 = new CellFormat3
                {
                    Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                    Border = new CellBorders { TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Double, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Top },
                    AppliedFlags = StyleParts.Font | StyleParts.Border
                };
                // The total-row format has a double top border in theme index 7.
                differentialFormats.AddDefaultStyle(stXF1);
                // The total-row element takes the slot just filled.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });

                // first column
                var stXF2 = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
                // The first-column font format is registered here.
                differentialFormats.AddDefaultStyle(stXF2);
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });

                // last column
                var stXF3 = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
                // The last-column font format is registered as its own entry.
                differentialFormats.AddDefaultStyle(stXF3);
                // The last-column element takes the slot just filled.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn });

                // first row stripe
                var stXFBorder = new CellFormat3 { Border = new CellBorders { TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Top } };
                stXFBorder.AppliedFlags = StyleParts.Border;
                // The row-stripe top-border format is registered here.
                differentialFormats.AddDefaultStyle(stXFBorder);
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });

                // second row stripe
                var stXFBorder1 = new CellFormat3 { Border = new CellBorders { TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Top } };
                stXFBorder1.AppliedFlags = StyleParts.Border;
                // The second row stripe's identical top-border format gets its own entry.
                differentialFormats.AddDefaultStyle(stXFBorder1);
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowStripe });

                // first column stripe
                var stXFBorder2 = new CellFormat3 { Border = new CellBorders { LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Left } };
                stXFBorder2.AppliedFlags = StyleParts.Border;
                // The column-stripe left-border format is registered here.
                differentialFormats.AddDefaultStyle(stXFBorder2);
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });

                // second column stripe
                var stXFBorder3 = new CellFormat3 { Border = new CellBorders { LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Left } };
                stXFBorder3.AppliedFlags = StyleParts.Border;
                differentialFormats.AddDefaultStyle(stXFBorder3);
                // The final element for the index-7 style.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondColumnStripe });
            }
            // Returns the index-7 definition.
            return style;
        }
        /// <summary>
        /// Final variant: theme colour index 8 for borders and the header fill, with the same nine
        /// regions registered in the same order.
        /// </summary>
        private TableStyleDefinition BuildTableStyleLight13()
        {

            // The name marks the index-8 variant.
            var style = new TableStyleDefinition { Name = "TableStyleLight13" };
            {
                // whole table
                var stXF = new CellFormat3
                {
                    Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color },
                    Border = new CellBorders
                    {
                        LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                        RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                        TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                        BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                        EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                    },
                    AppliedFlags = StyleParts.Font | StyleParts.Border
                };

                // The first registration for this style: the whole-table font colour and four thin
                // theme-8 edges.
                differentialFormats.AddDefaultStyle(stXF);
                // The whole-table element points at that first slot.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

                // header row
                stXF = new CellFormat3
                {
                    Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All },
                        Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All },
                        Flags = FillParts.All
                    },
                    AppliedFlags = StyleParts.Font | StyleParts.Fill
                };
                // The header format is a solid theme-8 fill with bold theme-0 text.
                differentialFormats.AddDefaultStyle(stXF);
                // The header-row element takes the next slot.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

                // total row
                var stXF1 = new CellFormat3
                {
                    Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                    Border = new CellBorders { TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Double, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Top },
                    AppliedFlags = StyleParts.Font | StyleParts.Border
                };
                // The total-row format has a double top border in theme index 8 and bold text.
                differentialFormats.AddDefaultStyle(stXF1);
                // The total-row element takes the slot just filled.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });

                // first column
                var stXF2 = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
                // The bold first-column format is registered here.
                differentialFormats.AddDefaultStyle(stXF2);
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });

                // last column
                var stXF3 = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
                // The bold last-column format is registered separately from the first column's.
                differentialFormats.AddDefaultStyle(stXF3);
                // The last-column element takes the slot just filled.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn });

                // first row stripe
                var stXFBorder = new CellFormat3 { Border = new CellBorders { TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Top } };
                stXFBorder.AppliedFlags = StyleParts.Border;
                // The first row stripe's thin top-edge format is registered here.
                differentialFormats.AddDefaultStyle(stXFBorder);
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });

                // second row stripe
                var stXFBorder1 = new CellFormat3 { Border = new CellBorders { TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Top } };
                stXFBorder1.AppliedFlags = StyleParts.Border;
                // The second row stripe's identical top-edge format gets its own entry.
                differentialFormats.AddDefaultStyle(stXFBorder1);
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowStripe });

                // first column stripe
                var stXFBorder2 = new CellFormat3 { Border = new CellBorders { LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Left } };
                stXFBorder2.AppliedFlags = StyleParts.Border;
                // The first column stripe's thin left-edge format is registered here.
                differentialFormats.AddDefaultStyle(stXFBorder2);
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });

                // second column stripe
                var stXFBorder3 = new CellFormat3 { Border = new CellBorders { LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All }, EdgeFlags = BorderEdges.Left } };
                stXFBorder3.AppliedFlags = StyleParts.Border;
                // The last registration: the second column stripe's left edge.
                differentialFormats.AddDefaultStyle(stXFBorder3);
                // Ninth element, paired with the format registered just above.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondColumnStripe });
            }
            // Returns the index-8 definition, whose element indexes are valid only in this same
            // differentialFormats collection.
            return style;
        }
    }
}
