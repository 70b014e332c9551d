/*
 * Builds the built-in slicer style named SlicerStyleLight6 as a TableStyleDefinition with ten
 * elements: whole table, header row, four selected or unselected item states with and without
 * data, and four hovered states. For each element it creates one differential cell format, appends
 * it to the shared differentialFormats collection with AddDefaultStyle, and then adds a
 * TableStyleElement2 whose DxfIndex points back at that just-appended format. The pairing relies
 * on DefaultStyleCount growing by one per AddDefaultStyle call, so each add must be followed at
 * once by its element, with no other additions in between. The method reads the workbook and
 * differentialFormats fields of the partial class, and its only lasting side effect is the ten
 * formats appended to differentialFormats.
 */
namespace GrapeCity.Documents.Excel
{
    partial class PivotStyleBuilder
    {
        /// <summary>
        /// Returns a fresh definition on every call, and each call appends ten more formats to
        /// differentialFormats, so calling it twice adds a second, identical set with new indexes.
        /// </summary>
        private TableStyleDefinition CreateSlicerStyleLight6()
        {
            // Column stripes are on and row stripes off, and IsPivot is false even though the
            // builder is the pivot style builder. The Name string is the key the style is known
            // by, so it must match the built-in slicer style name exactly.
            var style = new TableStyleDefinition {ShowColumnStripes = true, ShowRowStripes = false, IsPivot = false, Name = "SlicerStyleLight6"};
            // One variable is reused for all ten formats, but each step assigns a newly
            // constructed CellFormat3, so a format already handed to AddDefaultStyle is never
            // modified by a later step.
            CellFormat3 format;
            // Whole-table format: a thin border on all four edges in theme color index 9.
            // AppliedFlags names only Border, so this format carries no fill or font. EdgeFlags
            // must list every edge that is set, because the border objects alone do not mark which
            // edges are present.
            format = new CellFormat3()
            {
              Border = new CellBorders()
              {
                TopBorder = new BorderEdge {LineStyle = BorderLineStyle.Thin, Color = new ExcelColor {Kind = ColorKind.Theme, Value = 9, Flags = ColorParts.All}, PartFlags = BorderParts.All},
                BottomBorder = new BorderEdge {LineStyle = BorderLineStyle.Thin, Color = new ExcelColor {Kind = ColorKind.Theme, Value = 9, Flags = ColorParts.All}, PartFlags = BorderParts.All},
                LeftBorder = new BorderEdge {LineStyle = BorderLineStyle.Thin, Color = new ExcelColor {Kind = ColorKind.Theme, Value = 9, Flags = ColorParts.All}, PartFlags = BorderParts.All},
                RightBorder = new BorderEdge {LineStyle = BorderLineStyle.Thin, Color = new ExcelColor {Kind = ColorKind.Theme, Value = 9, Flags = ColorParts.All}, PartFlags = BorderParts.All},
                EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
              AppliedFlags = StyleParts.Border
            };
            // AddDefaultStyle appends to the end, so DefaultStyleCount - 1 is the index of this
            // format. For example, if the collection held 0 default styles before this call, it
            // now holds 1 and the element gets DxfIndex 0.
            this.differentialFormats.AddDefaultStyle(format);
            // The element stores only the index, not the format object, so moving this line away
            // from its AddDefaultStyle call would make it point at whichever format was appended
            // last.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) {DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable});

            // Header format: bold text in theme color 1 with a thin theme-9 line under it.
            // FontParts.Color | FontParts.Bold marks which font properties are meaningful, and
            // EdgeFlags marks only the bottom edge. AppliedFlags combines Font and Border to
            // match.
            format = new CellFormat3()
            {
                Font = new FontStyle2() {Bold = true, Color = new ExcelColor {Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All}, Flags = FontParts.Color | FontParts.Bold},
                Border = new CellBorders
                {
                    BottomBorder = new BorderEdge {LineStyle = BorderLineStyle.Thin, Color = new ExcelColor {Kind = ColorKind.Theme, Value = 9, Flags = ColorParts.All}, PartFlags = BorderParts.All},
                    EdgeFlags = BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            };
            // This is the second default style added by this method, so its index is one more than
            // the whole-table element's index.
            this.differentialFormats.AddDefaultStyle(format);
            // Same index rule as above. For example, if the whole table got DxfIndex 0, the header
            // row gets DxfIndex 1.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) {DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow});

            // Unselected item with data: a solid white fill, with both Background and Foreground
            // set to the same RGB value, plus a light gray (204, 204, 204) thin border on all
            // sides. Kind = RGB tells the reader to treat Value as an ARGB integer from
            // Color2.ToArgb, while Kind = Theme treats Value as a theme index.
            format = new CellFormat3()
            {
              Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.FromRgb(255, 255, 255).ToArgb(), Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.FromRgb(255, 255, 255).ToArgb(), Flags = ColorParts.All }, Flags = FillParts.All },
              Border = new CellBorders
              {
                  TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(204, 204, 204).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                  BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(204, 204, 204).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                  LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(204, 204, 204).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                  RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(204, 204, 204).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                  EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
              },
              AppliedFlags = StyleParts.Fill | StyleParts.Border
            };
            // The third format added by this method, so with an empty starting collection this
            // element gets index 2.
            this.differentialFormats.AddDefaultStyle(format);
            // This element is the only one in the method that uses the 204-gray border together
            // with a white fill.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) {DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.UnselectedItemWithData});

            // Unselected item with no data: it has the same white fill as the with-data state, and
            // differs only in its paler (224, 224, 224) border.
            format = new CellFormat3()
            {
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.FromRgb(255, 255, 255).ToArgb(), Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.FromRgb(255, 255, 255).ToArgb(), Flags = ColorParts.All }, Flags = FillParts.All },
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(224, 224, 224).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(224, 224, 224).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(224, 224, 224).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(224, 224, 224).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Fill | StyleParts.Border
            };
            // Registered separately even though its fill matches the previous format, because its
            // border color differs and each element needs its own index.
            this.differentialFormats.AddDefaultStyle(format);
            // With an empty starting collection this element gets index 3.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) {DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.UnselectedItemWithNoData});

            // Selected item with data: a solid fill in theme color 9, lightened by a positive tint
            // of about 0.6, as in SpreadsheetML where positive tints move toward white. The border
            // is a darker gray (153, 153, 153), so a selected item looks more outlined than an
            // unselected one.
            format = new CellFormat3()
            {
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All }, Flags = FillParts.All },
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153,153,153).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153,153,153).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153,153,153).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153,153,153).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Fill | StyleParts.Border
            };
            // With an empty starting collection this is index 4.
            this.differentialFormats.AddDefaultStyle(format);
            // This element keeps the 0.6-tint fill; the no-data variant below uses a lighter 0.8
            // tint.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) {DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SelectedItemWithData});

            // Selected item with no data: the same theme-9 fill lightened further with a tint of
            // about 0.8, and the lighter 204 gray border of the unselected-with-data state.
            format = new CellFormat3()
            {
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All },
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(204, 204, 204).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(204, 204, 204).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(204, 204, 204).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(204, 204, 204).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Fill | StyleParts.Border
            };
            // With an empty starting collection this is index 5.
            this.differentialFormats.AddDefaultStyle(format);
            // This element completes the four selection states; the rest of the method defines the
            // hovered states.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) {DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SelectedItemWithNoData});

            // Hovered unselected item with data: a 153 gray thin border on all sides and no fill
            // or font, since AppliedFlags is only Border. This border definition is repeated
            // unchanged for the four hovered states that follow.
            format = new CellFormat3()
            {
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            };
            // With an empty starting collection this is index 6.
            this.differentialFormats.AddDefaultStyle(format);
            // Each hovered element gets its own index even though the formats are identical, so
            // any one of them can be changed later without affecting the others.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) {DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HoveredUnselectedItemWithData});

            // Hovered selected item with data: the same border-only format as the previous hovered
            // state.
            format = new CellFormat3()
            {
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            };
            // With an empty starting collection this is index 7.
            this.differentialFormats.AddDefaultStyle(format);
            // This element follows the same AddDefaultStyle-then-reference order as every other
            // element.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) {DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HoveredSelectedItemWithData});

            // Hovered unselected item with no data: again only the 153 gray border on all four
            // edges.
            format = new CellFormat3()
            {
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            };
            // With an empty starting collection this is index 8.
            this.differentialFormats.AddDefaultStyle(format);
            // This hovered no-data element comes after the two hovered with-data elements, and the
            // same grouping holds for the last element below.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) {DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HoveredUnselectedItemWithNoData});

            // Hovered selected item with no data: the last of the four identical border-only
            // formats.
            format = new CellFormat3()
            {
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            };
            // With an empty starting collection this final format is index 9, making ten appended
            // formats in all.
            this.differentialFormats.AddDefaultStyle(format);
            // After this line the style holds ten elements, each pointing at a distinct
            // consecutive index in differentialFormats.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) {DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HoveredSelectedItemWithNoData});

            // The definition is returned without being added to any style collection here; only
            // its formats have already been stored in differentialFormats.
            return style;
        }
    }
}
