/*
 * Builds a named slicer table style from ten formats, each paired with a different slicer element
 * type. A TableStyleDefinition is created first. For each element, a CellFormat3 gets borders,
 * plus a font or a solid fill where needed, and is registered through
 * differentialFormats.AddDefaultStyle. Then a TableStyleElement2 bound to this.workbook is added,
 * with its DxfIndex read from DefaultStyleCount right after that call. differentialFormats is
 * state of the partial class, so each call appends ten more formats, and every element's index
 * relies on keeping the add-then-read order.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Nothing is cached, so each call builds a fresh definition and registers another ten
        /// formats. Two calls give two definitions backed by twenty formats instead of sharing the
        /// first ten.
        /// </summary>
        private TableStyleDefinition CreateSlicerStyle2()
        {
            // Column stripes are on, row stripes are off and IsPivot is false. The Name set here
            // is the only place the style's name appears in this method, and it need not match the
            // method's own name.
            var style = new TableStyleDefinition
            {
                ShowColumnStripes = true,
                ShowRowStripes = false,
                IsPivot = false,
                Name = "SlicerStyleDark5"
            };

            // Whole-table element: a thin border on all four sides in theme colour 8 with zero
            // tint. There is no font or fill, since AppliedFlags lists only Border.
            var wholeTableFormat = new CellFormat3();
            var wholeTableBorders = new CellBorders();
            // The four sides are identical but each one gets its own BorderEdge and ExcelColor
            // instance, so a later edit to one side's style or colour leaves the others untouched.
            wholeTableBorders.TopBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            wholeTableBorders.BottomBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            wholeTableBorders.LeftBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            wholeTableBorders.RightBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            // The mask names all four sides, matching the four edges assigned above. Keep the mask
            // and the assigned edges in step whenever a side is added or removed.
            wholeTableBorders.EdgeFlags = (BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom);
            wholeTableFormat.Border = wholeTableBorders;
            // Border is the only part flagged, so this format carries no font or fill even though
            // CellFormat3 could hold them.
            wholeTableFormat.AppliedFlags = StyleParts.Border;
            // Registration has to happen before the element below is built, because that element's
            // DxfIndex reads DefaultStyleCount after this call.
            this.differentialFormats.AddDefaultStyle(wholeTableFormat);
            // DxfIndex is DefaultStyleCount - 1, read right after the add. For example, if the
            // count is 7 after registering this format, the element gets 7 - 1 = 6. Any other
            // AddDefaultStyle call placed between the two statements would shift that index onto a
            // different format.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.WholeTable
            });

            // Header row: bold text in theme colour 1 with zero tint. The font's Flags combine
            // only Color and Bold, so those are the only two font parts marked as set.
            var headerRowFormat = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                    Flags = (FontParts.Color | FontParts.Bold)
                }
            };
            // Unlike the whole-table format, the header gets a single edge: a thin bottom line in
            // theme colour 8.
            var headerRowBorders = new CellBorders();
            headerRowBorders.BottomBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            // Only Bottom is in the mask, matching the one edge assigned above, so top, left and
            // right stay unset.
            headerRowBorders.EdgeFlags = BorderEdges.Bottom;
            headerRowFormat.Border = headerRowBorders;
            // Both Font and Border are flagged because this format supplies both. Dropping Font
            // here would leave the bold theme-1 font defined but not marked as applied.
            headerRowFormat.AppliedFlags = (StyleParts.Font | StyleParts.Border);
            this.differentialFormats.AddDefaultStyle(headerRowFormat);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HeaderRow
            });

            // Unselected item with data: a solid fill and four thin borders, all in one explicit
            // RGB grey with each channel at 192. Because the borders use the fill colour, the
            // outline and body look the same.
            var unselectedWithDataFormat = new CellFormat3();
            var unselectedWithDataFill = new PatternFillStyle
            {
                PatternType = FillPattern.Solid
            };
            // Background and Foreground get the same value, so both colours of the solid fill
            // agree. Unlike the theme colours elsewhere, these RGB colours carry no Tint.
            unselectedWithDataFill.Background = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(192, 192, 192).ToArgb(), Flags = ColorParts.All };
            unselectedWithDataFill.Foreground = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(192, 192, 192).ToArgb(), Flags = ColorParts.All };
            // Flags is FillParts.All, matching that the pattern type and both colours are all
            // assigned on this fill.
            unselectedWithDataFill.Flags = FillParts.All;
            unselectedWithDataFormat.Fill = unselectedWithDataFill;
            // The borders repeat the 192, 192, 192 fill colour on every side, each as its own
            // BorderEdge and ExcelColor instance.
            var unselectedWithDataBorders = new CellBorders();
            unselectedWithDataBorders.TopBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(192, 192, 192).ToArgb(), Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            unselectedWithDataBorders.BottomBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(192, 192, 192).ToArgb(), Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            unselectedWithDataBorders.LeftBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(192, 192, 192).ToArgb(), Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            unselectedWithDataBorders.RightBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(192, 192, 192).ToArgb(), Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            unselectedWithDataBorders.EdgeFlags = (BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom);
            unselectedWithDataFormat.Border = unselectedWithDataBorders;
            // Fill and Border are flagged together, and this format has no font part.
            unselectedWithDataFormat.AppliedFlags = (StyleParts.Fill | StyleParts.Border);
            this.differentialFormats.AddDefaultStyle(unselectedWithDataFormat);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.UnselectedItemWithData
            });

            // Unselected item without data: the same layout as the previous block, but in a
            // lighter grey with each channel at 223. Within this style, the only difference
            // between the two unselected formats is this shade.
            var unselectedNoDataFormat = new CellFormat3();
            var unselectedNoDataFill = new PatternFillStyle
            {
                PatternType = FillPattern.Solid
            };
            // The fill's two colours and all four border edges share one RGB value. Changing the
            // shade means editing all six ExcelColor initialisers in this block.
            unselectedNoDataFill.Background = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(223, 223, 223).ToArgb(), Flags = ColorParts.All };
            unselectedNoDataFill.Foreground = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(223, 223, 223).ToArgb(), Flags = ColorParts.All };
            unselectedNoDataFill.Flags = FillParts.All;
            unselectedNoDataFormat.Fill = unselectedNoDataFill;
            var unselectedNoDataBorders = new CellBorders();
            unselectedNoDataBorders.TopBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(223, 223, 223).ToArgb(), Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            unselectedNoDataBorders.BottomBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(223, 223, 223).ToArgb(), Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            unselectedNoDataBorders.LeftBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(223, 223, 223).ToArgb(), Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            unselectedNoDataBorders.RightBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(223, 223, 223).ToArgb(), Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            unselectedNoDataBorders.EdgeFlags = (BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom);
            unselectedNoDataFormat.Border = unselectedNoDataBorders;
            unselectedNoDataFormat.AppliedFlags = (StyleParts.Fill | StyleParts.Border);
            this.differentialFormats.AddDefaultStyle(unselectedNoDataFormat);
            // Each of the ten elements in this method uses a different ElementType, and this one
            // ties the lighter-grey format to the unselected no-data state.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.UnselectedItemWithNoData
            });

            // Selected item with data: the fill is theme colour 8 with zero tint, the same theme
            // colour as the whole-table border. Here the fill object, including its Flags, is
            // built inline in the initialiser, not assigned afterwards as in the unselected
            // blocks.
            var selectedWithDataFormat = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All },
                    Flags = FillParts.All
                }
            };
            // All four borders match the fill colour, theme 8 with tint 0.0, so the selected
            // item's outline and body share one colour.
            var selectedWithDataBorders = new CellBorders();
            selectedWithDataBorders.TopBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            selectedWithDataBorders.BottomBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            selectedWithDataBorders.LeftBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            selectedWithDataBorders.RightBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            selectedWithDataBorders.EdgeFlags = (BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom);
            selectedWithDataFormat.Border = selectedWithDataBorders;
            // Fill and Border are flagged, and there is no font part, as with the unselected
            // formats.
            selectedWithDataFormat.AppliedFlags = (StyleParts.Fill | StyleParts.Border);
            this.differentialFormats.AddDefaultStyle(selectedWithDataFormat);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SelectedItemWithData
            });

            // Selected item without data: the same theme colour 8 as the selected-with-data
            // format, but with a Tint of 0.599993896298105 on the fill and on every border instead
            // of 0.0. That tint is the only difference between the two selected formats.
            var selectedNoDataFormat = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Flags = FillParts.All
                }
            };
            // Each of the four edges repeats that tint. Changing it in the fill without changing
            // the borders would make the outline differ from the body.
            var selectedNoDataBorders = new CellBorders();
            selectedNoDataBorders.TopBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            selectedNoDataBorders.BottomBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            selectedNoDataBorders.LeftBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            selectedNoDataBorders.RightBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            selectedNoDataBorders.EdgeFlags = (BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom);
            selectedNoDataFormat.Border = selectedNoDataBorders;
            // Fill and Border are flagged, matching the other selected format, so both the tinted
            // fill and the tinted outline apply.
            selectedNoDataFormat.AppliedFlags = (StyleParts.Fill | StyleParts.Border);
            this.differentialFormats.AddDefaultStyle(selectedNoDataFormat);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SelectedItemWithNoData
            });

            // Hovered unselected item with data: borders only, in an RGB grey with each channel at
            // 153. There is no fill or font, since AppliedFlags is Border alone.
            var hoveredUnselectedWithDataFormat = new CellFormat3();
            var hoveredUnselectedWithDataBorders = new CellBorders();
            hoveredUnselectedWithDataBorders.TopBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            hoveredUnselectedWithDataBorders.BottomBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            hoveredUnselectedWithDataBorders.LeftBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            hoveredUnselectedWithDataBorders.RightBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            hoveredUnselectedWithDataBorders.EdgeFlags = (BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom);
            hoveredUnselectedWithDataFormat.Border = hoveredUnselectedWithDataBorders;
            // With only Border flagged, this hover format adds an outline and sets no fill of its
            // own.
            hoveredUnselectedWithDataFormat.AppliedFlags = StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(hoveredUnselectedWithDataFormat);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HoveredUnselectedItemWithData
            });

            // Hovered selected item with data is built exactly like the previous hover format,
            // with the same 153 grey on all four edges and no fill. The four hover formats in this
            // method differ only in their ElementType.
            var hoveredSelectedWithDataFormat = new CellFormat3();
            var hoveredSelectedWithDataBorders = new CellBorders();
            hoveredSelectedWithDataBorders.TopBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            hoveredSelectedWithDataBorders.BottomBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            hoveredSelectedWithDataBorders.LeftBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            hoveredSelectedWithDataBorders.RightBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            hoveredSelectedWithDataBorders.EdgeFlags = (BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom);
            hoveredSelectedWithDataFormat.Border = hoveredSelectedWithDataBorders;
            hoveredSelectedWithDataFormat.AppliedFlags = StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(hoveredSelectedWithDataFormat);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HoveredSelectedItemWithData
            });

            // Hovered unselected item without data: another copy of the 153-grey four-edge border.
            // Although its contents equal the other hover formats, it goes through its own
            // AddDefaultStyle call rather than reusing one of theirs.
            var hoveredUnselectedNoDataFormat = new CellFormat3();
            var hoveredUnselectedNoDataBorders = new CellBorders();
            hoveredUnselectedNoDataBorders.TopBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            hoveredUnselectedNoDataBorders.BottomBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            hoveredUnselectedNoDataBorders.LeftBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            hoveredUnselectedNoDataBorders.RightBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            hoveredUnselectedNoDataBorders.EdgeFlags = (BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom);
            hoveredUnselectedNoDataFormat.Border = hoveredUnselectedNoDataBorders;
            hoveredUnselectedNoDataFormat.AppliedFlags = StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(hoveredUnselectedNoDataFormat);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HoveredUnselectedItemWithNoData
            });

            // Hovered selected item without data is the last of the ten formats, with the same 153
            // grey borders and Border-only flags as the three hover formats above.
            var hoveredSelectedNoDataFormat = new CellFormat3();
            var hoveredSelectedNoDataBorders = new CellBorders();
            hoveredSelectedNoDataBorders.TopBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            hoveredSelectedNoDataBorders.BottomBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            hoveredSelectedNoDataBorders.LeftBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            hoveredSelectedNoDataBorders.RightBorder = new BorderEdge
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(153, 153, 153).ToArgb(), Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            hoveredSelectedNoDataBorders.EdgeFlags = (BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom);
            hoveredSelectedNoDataFormat.Border = hoveredSelectedNoDataBorders;
            hoveredSelectedNoDataFormat.AppliedFlags = StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(hoveredSelectedNoDataFormat);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HoveredSelectedItemWithNoData
            });
            // The returned definition lists the ten elements in the order they were added, from
            // the whole table first to the hovered selected no-data element last. The formats
            // themselves stay in differentialFormats, and the elements refer to them by DxfIndex.
            return style;
        }
    }
}
