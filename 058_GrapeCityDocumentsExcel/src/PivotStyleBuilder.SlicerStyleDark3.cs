/*
 * Builds a fixed table style definition named SlicerStyleDark3 with ten elements: the whole table,
 * the header row, and the selected, unselected and hovered item states, each with and without
 * data. The same three steps repeat for every element. A CellFormat3 is built, then passed to the
 * builder's differentialFormats through AddDefaultStyle. A TableStyleElement2 is then added whose
 * DxfIndex is differentialFormats.DefaultStyleCount - 1, read right after that add. The returned
 * definition holds only element types and indices, so it is tied to the state of
 * differentialFormats that this method leaves behind.
 */
using System;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Takes no input and reads only the builder's workbook and differentialFormats fields.
        /// Each call constructs ten new formats and passes them to AddDefaultStyle, so a second
        /// call does not reuse the objects built by the first.
        /// </summary>
        private TableStyleDefinition CreateSlicerStyle()
        {
            // Column stripes are on and row stripes are off. IsPivot is set to false for this
            // definition although it is built inside PivotStyleBuilder. Name is the only text that
            // identifies the style in the returned object.
            var style = new TableStyleDefinition() { ShowColumnStripes = true, ShowRowStripes = false, IsPivot = false, Name = "SlicerStyleDark3" };

            // This is the whole-table frame. All four edges are thin lines in theme color 6 with
            // tint 0, and EdgeFlags names every edge. AppliedFlags marks only the border part, so
            // this format supplies no font or fill.
            var wholeTableFormat = new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            };

            // wholeTableDxf refers to the format built above under a second name, and that is the
            // value registered on the next line.
            var wholeTableDxf = wholeTableFormat;
            // The add must come before the element below, because the element's index is read from
            // the count that this call leaves.
            differentialFormats.AddDefaultStyle(wholeTableDxf);

            // DefaultStyleCount - 1 is read immediately after the add so that the element points
            // at the last registered format. For example, a count of 5 after the add gives
            // DxfIndex 4. Putting any other AddDefaultStyle call between the add and this line
            // would make the index point at that format instead.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

            // Header row: the font is bold in theme color 1 with tint 0. Its Flags name only color
            // and bold, so no other font part is set. Fill is null and AppliedFlags leaves out
            // Fill. The single bottom edge uses theme color 6, the same color as the whole-table
            // frame.
            var headerRowFormat = new CellFormat3
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                Fill = null,
                Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Bottom,
                    BottomBorder = new BorderEdge // Bottom
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0d, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    }
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border,
            };

            // Same aliasing as for the whole table; the format object built above is what gets
            // registered.
            var headerRowDxf = headerRowFormat;
            // This is the second format that this method registers.
            differentialFormats.AddDefaultStyle(headerRowDxf);

            // The header element takes its index from the count right after the header format's
            // add. Like every element here, its index depends on the add and the read staying
            // adjacent.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });
            
            // Unselected item with data: a solid fill whose background and foreground both hold
            // the RGB value from Color2.f(192, 192, 192).j(). All four thin borders use that same
            // value, so border and fill carry one color. AppliedFlags covers fill and border, and
            // Font is null.
            var unselectedWithDataFormat = new CellFormat3
            {
                AppliedFlags = StyleParts.Fill | StyleParts.Border,
                Font = null,
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,

                    Background = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(192, 192, 192).j(), Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(192, 192, 192).j(), Flags = ColorParts.All },

                    Flags = FillParts.All
                },
                Border = new CellBorders
                {
                    BottomBorder = new BorderEdge // Bottom
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(192, 192, 192).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(192, 192, 192).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    LeftBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(192, 192, 192).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    RightBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(192, 192, 192).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                }
            };

            // The alias is the same value as the format above.
            var unselectedWithDataDxf = unselectedWithDataFormat;
            // Registered third, after the whole-table and header formats.
            differentialFormats.AddDefaultStyle(unselectedWithDataDxf);

            // The element type is UnselectedItemWithData; its index comes from the count right
            // after the previous line.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.UnselectedItemWithData });

            // Unselected item with no data: the layout is the same as the with-data format. The
            // only change is the RGB arguments, which are 223 instead of 192 in the fill and in
            // all four border colors. Any edit to one of these two formats has to be mirrored in
            // the other if they should differ only in that value.
            var unselectedNoDataFormat = new CellFormat3
            {
                AppliedFlags = StyleParts.Fill | StyleParts.Border,
                Font = null,
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(223, 223, 223).j(), Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(223, 223, 223).j(), Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                Border = new CellBorders
                {
                    BottomBorder = new BorderEdge // Bottom
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(223, 223, 223).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All,
                    },
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(223, 223, 223).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    LeftBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(223, 223, 223).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    RightBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(223, 223, 223).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                }
            };

            // The alias is the same value as the format above.
            var unselectedNoDataDxf = unselectedNoDataFormat;
            // Registered fourth.
            differentialFormats.AddDefaultStyle(unselectedNoDataDxf);

            // Index taken right after the fourth add, for the UnselectedItemWithNoData element.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.UnselectedItemWithNoData });

            // Selected item with data: the fill and all four borders use theme color 6 with tint
            // 0, which matches the whole-table frame and the header's bottom edge. Flags is
            // written before the colors, and that order inside an object initializer does not
            // change the result.
            var selectedWithDataFormat = new CellFormat3
            {
                AppliedFlags = StyleParts.Fill | StyleParts.Border,
                Font = null,
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0d, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0d, Flags = ColorParts.All }
                },
                Border = new CellBorders
                {
                    BottomBorder = new BorderEdge // Bottom
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0d, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0d, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    LeftBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0d, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    RightBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0d, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                }
            };

            // The alias is the same value as the format above.
            var selectedWithDataDxf = selectedWithDataFormat;
            // Registered fifth.
            differentialFormats.AddDefaultStyle(selectedWithDataDxf);

            // Index taken right after the fifth add, for the SelectedItemWithData element.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SelectedItemWithData });

            // Selected item with no data: the theme index is still 6, but every color carries a
            // tint of 0.599993896298105 instead of 0. That tint is the only difference from the
            // selected-with-data format. It appears six times (background, foreground and four
            // edges), so changing it in one place but not the others would make fill and borders
            // disagree.
            var selectedNoDataFormat = new CellFormat3
            {
                AppliedFlags = StyleParts.Fill | StyleParts.Border,
                Font = null,
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All }
                },
                Border = new CellBorders
                {
                    BottomBorder = new BorderEdge // Bottom
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    LeftBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    RightBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                }
            };

            // The alias is the same value as the format above.
            var selectedNoDataDxf = selectedNoDataFormat;
            // Registered sixth.
            differentialFormats.AddDefaultStyle(selectedNoDataDxf);

            // Index taken right after the sixth add, for the SelectedItemWithNoData element.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SelectedItemWithNoData });

            // Hovered, unselected, with data: AppliedFlags is Border only, and Font and Fill are
            // null. The hover states therefore set only the four thin borders, which use the value
            // from Color2.f(153, 153, 153).j(). None of the hover formats sets a fill.
            var hoveredUnselectedWithDataFormat = new CellFormat3
            {
                AppliedFlags = StyleParts.Border,
                Font = null,
                Fill = null,
                Border = new CellBorders
                {
                    BottomBorder = new BorderEdge // Bottom
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    TopBorder = new BorderEdge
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
                }
            };

            // The alias is the same value as the format above.
            var hoveredUnselectedWithDataDxf = hoveredUnselectedWithDataFormat;
            // Registered seventh.
            differentialFormats.AddDefaultStyle(hoveredUnselectedWithDataDxf);

            // Index taken right after the seventh add, for the HoveredUnselectedItemWithData
            // element.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HoveredUnselectedItemWithData });

            // Hovered, selected, with data: field by field this matches the previous format, yet
            // it is a separate object with its own AddDefaultStyle call. Each hover element
            // therefore gets its own index rather than sharing one.
            var hoveredSelectedWithDataFormat = new CellFormat3
            {
                AppliedFlags = StyleParts.Border,
                Font = null,
                Fill = null,
                Border = new CellBorders
                {
                    BottomBorder = new BorderEdge // Bottom
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    TopBorder = new BorderEdge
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
                }
            };

            // The alias is the same value as the format above.
            var hoveredSelectedWithDataDxf = hoveredSelectedWithDataFormat;
            // Registered eighth.
            differentialFormats.AddDefaultStyle(hoveredSelectedWithDataDxf);

            // Index taken right after the eighth add, for the HoveredSelectedItemWithData element.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HoveredSelectedItemWithData });

            // Hovered, unselected, with no data: again only the four borders are set, with the
            // same arguments 153, 153, 153. Unlike the non-hovered states, the hover formats do
            // not change between with-data and no-data.
            var hoveredUnselectedNoDataFormat = new CellFormat3
            {
                AppliedFlags = StyleParts.Border,
                Font = null,
                Fill = null,
                Border = new CellBorders
                {
                    BottomBorder = new BorderEdge // Bottom
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    TopBorder = new BorderEdge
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
                }
            };

            // The alias is the same value as the format above.
            var hoveredUnselectedNoDataDxf = hoveredUnselectedNoDataFormat;
            // Registered ninth.
            differentialFormats.AddDefaultStyle(hoveredUnselectedNoDataDxf);

            // Index taken right after the ninth add, for the HoveredUnselectedItemWithNoData
            // element.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HoveredUnselectedItemWithNoData });

            // Hovered, selected, with no data: this is the fourth hover format with the same
            // border-only content. Changing the hover look means editing all four.
            var hoveredSelectedNoDataFormat = new CellFormat3
            {
                AppliedFlags = StyleParts.Border,
                Font = null,
                Fill = null,
                Border = new CellBorders
                {
                    BottomBorder = new BorderEdge // Bottom
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    TopBorder = new BorderEdge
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
                }
            };

            // The alias is the same value as the format above.
            var hoveredSelectedNoDataDxf = hoveredSelectedNoDataFormat;
            // Registered tenth and last, so at this point the method has passed ten formats to
            // AddDefaultStyle in a fixed order.
            differentialFormats.AddDefaultStyle(hoveredSelectedNoDataDxf);

            // The last of the ten elements. Each element type appears exactly once in this
            // definition, and the element order in style.Elements follows the order in which the
            // formats were registered.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HoveredSelectedItemWithNoData });
            
            // The returned definition carries only the ten element types and their DxfIndex
            // values. Those indices resolve against differentialFormats as this call left it.
            return style;
        }
    }
}
