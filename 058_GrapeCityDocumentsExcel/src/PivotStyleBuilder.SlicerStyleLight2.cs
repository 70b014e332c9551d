/*
 * Builds the built-in slicer table style named SlicerStyleLight2 and returns it as a
 * TableStyleDefinition. For each of ten slicer style elements, the method first registers a
 * differential cell format through differentialFormats.AddDefaultStyle. It then adds a
 * TableStyleElement2 whose DxfIndex is read back as DefaultStyleCount - 1, so the element points
 * at the format registered just before it. Each registration and its element addition must
 * therefore stay paired and in this order. The workbook member is passed to every element, and the
 * formats themselves stay in the shared differentialFormats collection; the returned definition
 * only refers to them.
 */
using GrapeCity.Documents.Excel.Drawing;
using System;
using System.Drawing;

namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Each call returns a new definition but also makes ten AddDefaultStyle calls on
        /// differentialFormats. Calling it twice therefore registers a second set of formats, and
        /// the second definition points at that second set. The definition sets ShowColumnStripes
        /// to true, ShowRowStripes to false and IsPivot to false. No stripe elements are added
        /// below, so those flags are the only stripe settings this method makes.
        /// </summary>
        private TableStyleDefinition BuildSlicerStyle()
        {
            // SlicerStyleLight2
            var definition = new TableStyleDefinition
            {
                ShowColumnStripes = true,
                ShowRowStripes = false,
                IsPivot = false,
                Name = "SlicerStyleLight2",
            };

            // WholeTable
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            });
            // The WholeTable format has thin borders on all four edges, all in theme color index 5
            // with zero tint. Only StyleParts.Border is applied, so this format sets no font or
            // fill. DxfIndex example: if DefaultStyleCount was 7 before the add and the add
            // appends one entry, the count becomes 8 and this element gets index 7. The header row
            // then gets 8, and so on up to 16 for the last hovered element.
            definition.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

            // Header Row
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Bottom,
                    BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All }
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            });
            // The header row format applies both Font and Border. The font is bold and uses theme
            // color index 1, and FontParts is limited to Color and Bold, so all other font
            // properties stay unset. There is a single thin bottom border in theme index 5.
            // EdgeFlags names only Bottom, matching the fact that only BottomBorder is filled in.
            // Adding another edge needs both its BorderEdge and its flag.
            definition.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

            // Unselected Item With Data
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(255, 255, 255).j(), Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(255, 255, 255).j(), Flags = ColorParts.All }, Flags = FillParts.All },
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(204, 204, 204).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(204, 204, 204).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(204, 204, 204).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(204, 204, 204).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Fill | StyleParts.Border
            });
            // Unselected items with data get a solid fill built from RGB 255,255,255, set on both
            // Background and Foreground through Color2.f(...).j(). Their thin borders on all four
            // edges use RGB 204,204,204. AppliedFlags is Fill | Border, so both parts of this
            // format take effect, and no font is defined.
            definition.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.UnselectedItemWithData });

            // Unselected Item With No Data
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(255, 255, 255).j(), Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(255, 255, 255).j(), Flags = ColorParts.All }, Flags = FillParts.All },
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(224, 224, 224).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(224, 224, 224).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(224, 224, 224).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(224, 224, 224).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Fill | StyleParts.Border
            });
            // Unselected items without data use the same solid 255,255,255 fill as the with-data
            // case. They differ only in the border color, RGB 224,224,224 instead of 204,204,204.
            // The two formats are registered separately, so each element keeps its own index, and
            // editing one format leaves the other unchanged.
            definition.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.UnselectedItemWithNoData });

            // Selected Item With Data
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.599993896298105, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.599993896298105, Flags = ColorParts.All }, Flags = FillParts.All },
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Fill | StyleParts.Border
            });
            // Selected items with data switch the fill from an RGB color to a theme color: index 5
            // with tint 0.599993896298105, set on both Background and Foreground. Their borders
            // use RGB 153,153,153, which has lower channel values than the 204 and 224 grays used
            // for unselected items.
            definition.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SelectedItemWithData });

            // Selected Item With No Data
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All },
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(204, 204, 204).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(204, 204, 204).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(204, 204, 204).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(204, 204, 204).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Fill | StyleParts.Border
            });
            // Selected items without data keep theme index 5 for the fill, but with tint
            // 0.799981688894314 instead of 0.599993896298105. They reuse the RGB 204,204,204
            // border of the unselected-with-data format. Background and Foreground carry the same
            // tint, so the solid pattern has a single color, just as in every other fill in this
            // method.
            definition.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SelectedItemWithNoData });

            // Hovered Unselected Item With Data
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            });
            // The four hovered formats that follow are identical. Each has thin RGB 153,153,153
            // borders on all four edges, no fill and no font, with AppliedFlags set to Border
            // only. They are still registered as four separate default styles, so each hovered
            // element type gets its own DxfIndex. Because of that, one hovered state can be
            // changed without affecting the others.
            definition.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HoveredUnselectedItemWithData });

            // Hovered Selected Item With Data
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            });
            // Hovered selected items with data use the same 153,153,153 border as the non-hovered
            // selected-with-data format. This format defines no fill of its own, and AppliedFlags
            // marks only Border.
            definition.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HoveredSelectedItemWithData });

            // Hovered Unselected Item With No Data
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            });
            // Hovered unselected items without data use the 153,153,153 border, which has lower
            // channel values than the 224,224,224 border of the non-hovered no-data format. Like
            // the other hovered formats, this one applies Border only.
            definition.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HoveredUnselectedItemWithNoData });

            // Hovered Selected Item With No Data
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            });
            // This is the last pairing. The element reads DefaultStyleCount - 1 immediately after
            // the tenth AddDefaultStyle call. Any new format registered between the two calls
            // would shift this index onto the wrong entry.
            definition.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HoveredSelectedItemWithNoData });

            // The definition now holds ten elements in the order they were added, from WholeTable
            // to HoveredSelectedItemWithNoData. Each element refers by DxfIndex to a format
            // already stored in differentialFormats rather than carrying the format itself.
            return definition;
        }
    }
}
