/*
 * Builds the slicer style definition named SlicerStyleLight5 and registers one differential format
 * for each of its ten styled parts. Local helpers turn theme indexes with tints, or RGB triples,
 * into colors, then wrap them in thin border edges, four-sided outlines and solid fills. Each
 * part's CellFormat3 goes to AddElement, which stores it in the shared differentialFormats and
 * links a new style element to it by index. The order of the AddElement calls sets both the order
 * of style.Elements and the DxfIndex each element gets.
 */
namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Each call creates a new definition but also calls AddDefaultStyle ten more times on
        /// differentialFormats, so repeated calls keep adding formats to that shared store.
        /// </summary>
        private TableStyleDefinition CreateSlicerStyleLight5()
        {
            TableStyleDefinition style = new TableStyleDefinition()
            {
                ShowColumnStripes = true,
                ShowRowStripes = false,
                IsPivot = false,
                Name = "SlicerStyleLight5"
            };

            ExcelColor ThemeColor(int index, double tint)
            {
                return new ExcelColor()
                {
                    Kind = ColorKind.Theme,
                    Value = index,
                    Tint = tint,
                    Flags = ColorParts.All
                };
            }

            ExcelColor RgbColor(int red, int green, int blue)
            {
                ExcelColor color = default(ExcelColor);
                color.Kind = ColorKind.RGB;
                color.Value = Color2.f(red, green, blue).j();
                color.Flags = ColorParts.All;
                return color;
            }

            BorderEdge ThinEdge(ExcelColor color)
            {
                BorderEdge edge = default(BorderEdge);
                edge.LineStyle = BorderLineStyle.Thin;
                edge.Color = color;
                edge.PartFlags = BorderParts.All;
                return edge;
            }

            // Sets all four edges from one color. EdgeFlags lists every edge as set, unlike the
            // header border below, which flags only Bottom.
            CellBorders ThinOutline(ExcelColor color)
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
                // Background and foreground get the same color, so the solid fill shows one color
                // whichever of the two a reader takes.
                return new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = color,
                    Foreground = color,
                    Flags = FillParts.All
                };
            }

            // The element's DxfIndex is read as DefaultStyleCount - 1 right after the add, so it
            // points at the newest slot. For example, with 3 formats already stored, the count
            // becomes 4 and DxfIndex is 3. This works only if nothing else adds to
            // differentialFormats between the two steps.
            void AddElement(CellFormat3 format, TableStyleElementType elementType)
            {
                differentialFormats.AddDefaultStyle(format);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = elementType
                });
            }

            // The whole table gets only a thin theme-8 outline. AppliedFlags names Border alone,
            // so no font or fill is marked as applied.
            CellFormat3 wholeTable = new CellFormat3();
            wholeTable.Border = ThinOutline(ThemeColor(8, 0d));
            wholeTable.AppliedFlags = StyleParts.Border;
            AddElement(wholeTable, TableStyleElementType.WholeTable);

            CellFormat3 headerRow = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = ThemeColor(1, 0d),
                    Flags = FontParts.Color | FontParts.Bold
                }
            };
            // The header gets just a bottom edge in the same theme color as the table outline,
            // together with a bold theme-1 font.
            CellBorders headerBorders = new CellBorders();
            headerBorders.BottomBorder = ThinEdge(ThemeColor(8, 0d));
            headerBorders.EdgeFlags = BorderEdges.Bottom;
            headerRow.Border = headerBorders;
            headerRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
            AddElement(headerRow, TableStyleElementType.HeaderRow);

            // Unselected items use a white fill. Items without data get a border with higher RGB
            // values (224) than items with data (204).
            CellFormat3 unselectedWithData = new CellFormat3();
            unselectedWithData.Fill = SolidFill(RgbColor(255, 255, 255));
            unselectedWithData.Border = ThinOutline(RgbColor(204, 204, 204));
            unselectedWithData.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            AddElement(unselectedWithData, TableStyleElementType.UnselectedItemWithData);

            CellFormat3 unselectedWithNoData = new CellFormat3();
            unselectedWithNoData.Fill = SolidFill(RgbColor(255, 255, 255));
            unselectedWithNoData.Border = ThinOutline(RgbColor(224, 224, 224));
            unselectedWithNoData.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            AddElement(unselectedWithNoData, TableStyleElementType.UnselectedItemWithNoData);

            // Selected items fill with theme color 8 at a tint. The no-data variant uses the
            // larger tint (0.7999… against 0.5999…) and a border of 204 instead of 153.
            CellFormat3 selectedWithData = new CellFormat3()
            {
                Fill = SolidFill(ThemeColor(8, 0.599993896298105))
            };
            selectedWithData.Border = ThinOutline(RgbColor(153, 153, 153));
            selectedWithData.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            AddElement(selectedWithData, TableStyleElementType.SelectedItemWithData);

            CellFormat3 selectedWithNoData = new CellFormat3()
            {
                Fill = SolidFill(ThemeColor(8, 0.799981688894314))
            };
            selectedWithNoData.Border = ThinOutline(RgbColor(204, 204, 204));
            selectedWithNoData.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            AddElement(selectedWithNoData, TableStyleElementType.SelectedItemWithNoData);

            // All four hovered variants set only a 153-grey outline. With AppliedFlags limited to
            // Border, they carry no fill of their own.
            CellFormat3 hoveredUnselectedWithData = new CellFormat3();
            hoveredUnselectedWithData.Border = ThinOutline(RgbColor(153, 153, 153));
            hoveredUnselectedWithData.AppliedFlags = StyleParts.Border;
            AddElement(hoveredUnselectedWithData, TableStyleElementType.HoveredUnselectedItemWithData);

            CellFormat3 hoveredSelectedWithData = new CellFormat3();
            hoveredSelectedWithData.Border = ThinOutline(RgbColor(153, 153, 153));
            hoveredSelectedWithData.AppliedFlags = StyleParts.Border;
            AddElement(hoveredSelectedWithData, TableStyleElementType.HoveredSelectedItemWithData);

            CellFormat3 hoveredUnselectedWithNoData = new CellFormat3();
            hoveredUnselectedWithNoData.Border = ThinOutline(RgbColor(153, 153, 153));
            hoveredUnselectedWithNoData.AppliedFlags = StyleParts.Border;
            AddElement(hoveredUnselectedWithNoData, TableStyleElementType.HoveredUnselectedItemWithNoData);

            CellFormat3 hoveredSelectedWithNoData = new CellFormat3();
            hoveredSelectedWithNoData.Border = ThinOutline(RgbColor(153, 153, 153));
            hoveredSelectedWithNoData.AppliedFlags = StyleParts.Border;
            AddElement(hoveredSelectedWithNoData, TableStyleElementType.HoveredSelectedItemWithNoData);

            // The returned style holds the ten elements in the order they were added: whole table,
            // header row, unselected, selected, then hovered.
            return style;
        }
    }
}
