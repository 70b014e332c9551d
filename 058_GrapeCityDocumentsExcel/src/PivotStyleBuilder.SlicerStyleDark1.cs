/*
 * Builds the slicer style named SlicerStyleDark1 as a table style definition. Each element's
 * format is appended to the builder's shared differentialFormats collection, and the element
 * records that format's position as its DxfIndex. The formats come from small local helpers for
 * theme colours, thin borders and solid fills. The elements cover the whole table, the header row,
 * and selected, unselected and hovered items with and without data.
 */
namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Each call appends nine new formats to differentialFormats and returns a fresh definition
        /// that points at them.
        /// </summary>
        private TableStyleDefinition BuildSlicerStyle5()
        {
            TableStyleDefinition style = new TableStyleDefinition(){ShowColumnStripes = true, ShowRowStripes = false, IsPivot = false, Name = "SlicerStyleDark1"};

            // In a theme colour, a tint of 0 leaves the colour unchanged and a positive tint
            // lightens it toward white.
            ExcelColor ThemeColor(int index, double tint)
            {
                return new ExcelColor(){Kind = ColorKind.Theme, Value = index, Tint = tint, Flags = ColorParts.All};
            }

            // A new edge is built on every call, so the four sides of a box never share one edge
            // object.
            BorderEdge ThinEdge(ExcelColor color)
            {
                BorderEdge edge = new BorderEdge();
                edge.LineStyle = BorderLineStyle.Thin;
                edge.Color = color;
                edge.PartFlags = BorderParts.All;
                return edge;
            }

            // EdgeFlags marks all four sides as set, matching the four edges assigned above.
            CellBorders ThinBox(ExcelColor color)
            {
                CellBorders borders = new CellBorders();
                borders.TopBorder = ThinEdge(color);
                borders.BottomBorder = ThinEdge(color);
                borders.LeftBorder = ThinEdge(color);
                borders.RightBorder = ThinEdge(color);
                borders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom;
                return borders;
            }

            PatternFillStyle SolidFill(ExcelColor color)
            {
                // Foreground and background get the same colour, so the solid fill shows that
                // colour whichever one is read.
                return new PatternFillStyle(){PatternType = FillPattern.Solid, Background = color, Foreground = color, Flags = FillParts.All};
            }

            // Adds the format first, then reads the count, so DxfIndex points at the format just
            // added. For example, with 3 formats already present the new one makes the count 4,
            // giving DxfIndex 3; reading the count before adding would point at the previous
            // format.
            void AddElement(CellFormat3 format, TableStyleElementType elementType)
            {
                differentialFormats.AddDefaultStyle(format);
                style.Elements.Add(new TableStyleElement2(workbook, true){DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = elementType});
            }

            ExcelColor accent = ThemeColor(4, 0d);
            // This is the same theme colour as accent, lightened by a tint of about 0.6.
            ExcelColor lightAccent = ThemeColor(4, 0.599993896298105);
            // These three fixed greys are RGB colours and ignore the workbook theme.
            ExcelColor silver = new ExcelColor(){Kind = ColorKind.RGB, Value = Color2.f(192, 192, 192).j(), Flags = ColorParts.All};
            ExcelColor lightGray = new ExcelColor(){Kind = ColorKind.RGB, Value = Color2.f(223, 223, 223).j(), Flags = ColorParts.All};
            ExcelColor gray = new ExcelColor(){Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All};

            CellFormat3 wholeTable = new CellFormat3();
            wholeTable.Border = ThinBox(accent);
            // Only the border is flagged as applied, so this element sets no font or fill.
            wholeTable.AppliedFlags = StyleParts.Border;
            AddElement(wholeTable, TableStyleElementType.WholeTable);

            // The header text is bold in theme colour 1, and only its bottom edge gets an accent
            // line.
            CellFormat3 headerRow = new CellFormat3(){Font = new FontStyle2(){Bold = true, Color = ThemeColor(1, 0d), Flags = FontParts.Color | FontParts.Bold}};
            CellBorders headerBorders = new CellBorders();
            headerBorders.BottomBorder = ThinEdge(accent);
            headerBorders.EdgeFlags = BorderEdges.Bottom;
            headerRow.Border = headerBorders;
            headerRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
            AddElement(headerRow, TableStyleElementType.HeaderRow);

            CellFormat3 unselectedWithData = new CellFormat3();
            // The border uses the fill colour, so each unselected item reads as one flat block.
            unselectedWithData.Fill = SolidFill(silver);
            unselectedWithData.Border = ThinBox(silver);
            unselectedWithData.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            AddElement(unselectedWithData, TableStyleElementType.UnselectedItemWithData);

            CellFormat3 unselectedWithNoData = new CellFormat3();
            unselectedWithNoData.Fill = SolidFill(lightGray);
            unselectedWithNoData.Border = ThinBox(lightGray);
            unselectedWithNoData.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            AddElement(unselectedWithNoData, TableStyleElementType.UnselectedItemWithNoData);

            // Selected items with data use the full accent, while those without data use the
            // lighter tint.
            CellFormat3 selectedWithData = new CellFormat3(){Fill = SolidFill(accent)};
            selectedWithData.Border = ThinBox(accent);
            selectedWithData.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            AddElement(selectedWithData, TableStyleElementType.SelectedItemWithData);

            CellFormat3 selectedWithNoData = new CellFormat3(){Fill = SolidFill(lightAccent)};
            selectedWithNoData.Border = ThinBox(lightAccent);
            selectedWithNoData.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            AddElement(selectedWithNoData, TableStyleElementType.SelectedItemWithNoData);

            CellFormat3 hoveredUnselectedWithData = new CellFormat3();
            // The four hover elements set only a grey border and flag no fill.
            hoveredUnselectedWithData.Border = ThinBox(gray);
            hoveredUnselectedWithData.AppliedFlags = StyleParts.Border;
            AddElement(hoveredUnselectedWithData, TableStyleElementType.HoveredUnselectedItemWithData);

            CellFormat3 hoveredSelectedWithData = new CellFormat3();
            hoveredSelectedWithData.Border = ThinBox(gray);
            hoveredSelectedWithData.AppliedFlags = StyleParts.Border;
            AddElement(hoveredSelectedWithData, TableStyleElementType.HoveredSelectedItemWithData);

            CellFormat3 hoveredUnselectedWithNoData = new CellFormat3();
            hoveredUnselectedWithNoData.Border = ThinBox(gray);
            hoveredUnselectedWithNoData.AppliedFlags = StyleParts.Border;
            AddElement(hoveredUnselectedWithNoData, TableStyleElementType.HoveredUnselectedItemWithNoData);

            CellFormat3 hoveredSelectedWithNoData = new CellFormat3();
            hoveredSelectedWithNoData.Border = ThinBox(gray);
            hoveredSelectedWithNoData.AppliedFlags = StyleParts.Border;
            AddElement(hoveredSelectedWithNoData, TableStyleElementType.HoveredSelectedItemWithNoData);

            // The elements keep the order in which they were added, so their DxfIndex values are
            // consecutive.
            return style;
        }
    }
}
