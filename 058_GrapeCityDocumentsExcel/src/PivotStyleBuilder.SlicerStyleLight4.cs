/*
 * Builds one slicer table style definition, named "SlicerStyleLight4", inside the partial
 * PivotStyleBuilder class. The single method first creates the style header. Then, for each of ten
 * slicer element types, it appends a differential cell format to the class's differentialFormats
 * collection and adds a TableStyleElement2 that points back at that format by index. The workbook
 * and differentialFormats fields belong to the wider class, so the formats stay in that collection
 * after the method returns, while the style object is handed back to the caller. The
 * add-format-then-reference-it pairing repeats for every element, and each pair must stay together
 * in that order.
 */
namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Returns a new style whose Elements list holds ten entries in a fixed order: whole table,
        /// header row, the four unselected and selected item states with and without data, then the
        /// four hovered states. Each call appends ten formats to differentialFormats, one per
        /// element, because nothing here looks up or reuses an existing entry.
        /// </summary>
        private TableStyleDefinition BuildSlicerStyle3()
        {
            // Column stripes are on, row stripes are off and IsPivot is false. The elements are
            // filled in below, so the style starts with an empty Elements list.
            var style = new TableStyleDefinition
            {
                ShowColumnStripes = true,
                ShowRowStripes = false,
                IsPivot = false,
                Name = "SlicerStyleLight4"
            };

            // Whole-table format: a thin border on all four edges in theme colour 7 with zero
            // tint, so the theme colour is used unshaded. EdgeFlags lists all four edges and
            // AppliedFlags names only Border, so this format leaves font and fill unspecified.
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    LeftBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    RightBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            });
            // DxfIndex is the collection's count minus one, read right after the add, so it names
            // the format just appended. For example, if DefaultStyleCount was 10 before this
            // method ran and each add grows it by one, the whole-table element gets 10, the header
            // 11, and the last hovered element 19. Moving this add above its AddDefaultStyle call,
            // or adding another format in between, would link the element to the wrong format.
            style.Elements.Add(
                new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.WholeTable
                });

            // Header format: a bold font in theme colour 1 and a single thin bottom border in
            // theme colour 7. FontParts marks only Color and Bold, so other font attributes such
            // as name and size stay unset. EdgeFlags names only Bottom, which matches the one edge
            // that is filled in.
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Border = new CellBorders
                {
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            });
            // Header row element, linked by the same count-minus-one rule to the bold-font format
            // just added.
            style.Elements.Add(
                new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.HeaderRow
                });

            // Unselected item with data: a solid fill whose background and foreground are both
            // built from RGB (255, 255, 255), plus thin borders on every edge from RGB (204, 204,
            // 204). Setting both fill colours to the same value keeps the solid fill uniform
            // whichever side of the pattern is read. AppliedFlags covers Fill and Border, so the
            // fill and the border are both applied.
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(255, 255, 255).j(), Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(255, 255, 255).j(), Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(204, 204, 204).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(204, 204, 204).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    LeftBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(204, 204, 204).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    RightBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(204, 204, 204).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Fill | StyleParts.Border
            });
            // Links the unselected-with-data state to the white-fill, (204, 204, 204)-border
            // format just appended.
            style.Elements.Add(
                new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.UnselectedItemWithData
                });

            // Unselected item with no data: the same white fill as the with-data format, but with
            // borders from RGB (224, 224, 224), which is lighter than 204. The border colour is
            // the only difference between the two unselected formats, so editing one state without
            // the other makes them drift apart.
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(255, 255, 255).j(), Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(255, 255, 255).j(), Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(224, 224, 224).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(224, 224, 224).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    LeftBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(224, 224, 224).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    RightBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(224, 224, 224).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Fill | StyleParts.Border
            });
            // Links the unselected-with-no-data state to its lighter-bordered format; it still
            // sits one index after the with-data format.
            style.Elements.Add(
                new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.UnselectedItemWithNoData
                });

            // Selected item with data: the fill uses theme colour 7 with a positive tint of about
            // 0.6, set on both background and foreground, and the borders use RGB (153, 153, 153).
            // In the spreadsheet colour model, a positive tint moves a theme colour towards white.
            // The same theme index appears untinted in the whole-table and header borders, which
            // links the selection colour to the table outline.
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    LeftBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    RightBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Fill | StyleParts.Border
            });
            // Links the selected-with-data state to the tinted theme fill just appended.
            style.Elements.Add(
                new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.SelectedItemWithData
                });

            // Selected item with no data: the same theme colour 7, but with a larger tint of about
            // 0.8, so the fill is lighter than the with-data selection. Its borders use RGB (204,
            // 204, 204) instead of 153, which mirrors the unselected pair, where the no-data state
            // also gets the lighter border.
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(204, 204, 204).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(204, 204, 204).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    LeftBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(204, 204, 204).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    RightBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(204, 204, 204).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Fill | StyleParts.Border
            });
            // Links the selected-with-no-data state to the lighter tinted format. This is the last
            // element that carries a fill.
            style.Elements.Add(
                new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.SelectedItemWithNoData
                });

            // Hovered unselected item with data: a border-only format with thin RGB (153, 153,
            // 153) lines on all four edges. AppliedFlags is just Border, so this format sets no
            // fill or font of its own.
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    LeftBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    RightBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            });
            // Links the first hovered state to the border-only format just appended.
            style.Elements.Add(
                new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.HoveredUnselectedItemWithData
                });

            // Hovered selected item with data: the same content as the previous format, but built
            // as a separate CellFormat3 and added as its own entry. Each hovered element therefore
            // owns a distinct index, and one can be edited without affecting the others.
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    LeftBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    RightBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            });
            // Links the hovered-selected-with-data state. Its index is one past the
            // hovered-unselected format even though the two formats hold equal values.
            style.Elements.Add(
                new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.HoveredSelectedItemWithData
                });

            // Hovered unselected item with no data: again only thin (153, 153, 153) borders on
            // four edges. Unlike the unselected pair above, the hovered states make no lighter
            // border for the no-data case.
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    LeftBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    RightBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            });
            // Links the hovered-unselected-with-no-data state to its own copy of the border-only
            // format.
            style.Elements.Add(
                new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.HoveredUnselectedItemWithNoData
                });

            // Hovered selected item with no data: the last of the four identical border-only
            // formats, which brings the number of formats this method appends to ten.
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    LeftBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    RightBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            });
            // The final element. After this add, the style holds ten elements and the last format
            // added sits at DefaultStyleCount minus one.
            style.Elements.Add(
                new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.HoveredSelectedItemWithNoData
                });

            // The ten formats are already stored in differentialFormats. Only the style, with its
            // ten index references into that collection, is returned. Those indexes stay
            // meaningful only while the collection keeps its current order.
            return style;
        }
    }
}
